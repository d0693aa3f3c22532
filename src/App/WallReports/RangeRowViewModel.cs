using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace App.WallReports
{
    /// <summary>
    /// One row of the ranges view: the items from / to of plates, nodes or stiffeners, or all of them.
    /// </summary>
    internal sealed class RangeRowViewModel : NotifyPropertyChangedObjectBase
    {
        private int itemsFrom;
        private int itemsTo;
        private int maxItems;
        private bool allItems = true;

        public RangeRowViewModel(string title, bool useInvariantCulture)
        {
            Title = title;
            UseInvariantCulture = useInvariantCulture;
        }

        public event EventHandler RangeChanged;

        public string Title { get; }

        public bool UseInvariantCulture { get; }

        public bool IsHeaderRow { get; set; }

        /// <summary>The number of items the model has.</summary>
        public int MaxItems
        {
            get => maxItems;
            private set => SetProperty(ref maxItems, value);
        }

        public bool AllItems
        {
            get => allItems;
            set
            {
                if (SetProperty(ref allItems, value))
                {
                    RangeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int ItemsFrom
        {
            get => itemsFrom;
            set
            {
                if (SetProperty(ref itemsFrom, value))
                {
                    RaisePropertyChanged(nameof(IsValid));
                    RangeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int ItemsTo
        {
            get => itemsTo;
            set
            {
                if (SetProperty(ref itemsTo, value))
                {
                    RaisePropertyChanged(nameof(IsValid));
                    RangeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>From is at least 1 (0 with no items) and not above To.</summary>
        public bool IsValid => AllItems || (ItemsFrom >= Math.Min(1, MaxItems) && ItemsFrom <= ItemsTo);

        /// <summary>All items, from 1 to the item count.</summary>
        public void SetDefaultValues()
        {
            allItems = true;
            itemsFrom = Math.Min(1, MaxItems);
            itemsTo = MaxItems;
            RefreshAllProperties();
        }

        /// <summary>
        /// Sets the item count. For a new model (codeRange) the row starts again from its defaults;
        /// otherwise the chosen range is kept within the new count.
        /// </summary>
        public void SetValue(int value, bool codeRange)
        {
            MaxItems = Math.Max(0, value);
            if (codeRange)
            {
                SetDefaultValues();
                return;
            }

            itemsTo = AllItems ? MaxItems : Math.Min(itemsTo, MaxItems);
            itemsFrom = Math.Min(itemsFrom, itemsTo);
            RefreshAllProperties();
        }
    }
}
