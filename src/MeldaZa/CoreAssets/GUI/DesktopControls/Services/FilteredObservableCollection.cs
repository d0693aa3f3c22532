using System;
using System.Collections.Specialized;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Services
{
    /// <summary>
    /// The items of a source collection that pass a filter. It follows the source's changes and
    /// checks the items again when the named property of one of them changes.
    /// </summary>
    public class FilteredObservableCollection<T> : CustomObservableCollection<T>
    {
        private readonly Func<T, bool> filter;
        private readonly string filterPropertyName;
        private CustomObservableCollection<T> source;

        public FilteredObservableCollection(CustomObservableCollection<T> source, Func<T, bool> filter, string filterPropertyName)
        {
            this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
            this.filterPropertyName = filterPropertyName;
            ChangeSource(source);
        }

        /// <summary>
        /// Follows another source collection and takes its items that pass the filter.
        /// </summary>
        public void ChangeSource(CustomObservableCollection<T> newSource)
        {
            if (source != null)
            {
                source.CollectionChanged -= OnSourceCollectionChanged;
                source.ItemChanged -= OnSourceItemChanged;
            }

            source = newSource;
            if (source != null)
            {
                source.CollectionChanged += OnSourceCollectionChanged;
                source.ItemChanged += OnSourceItemChanged;
            }

            Refill();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refill();
        }

        private void OnSourceItemChanged(object sender, CollectionItemChangedEventArgs e)
        {
            if (filterPropertyName == null || e.PropertyName == filterPropertyName)
            {
                Refill();
            }
        }

        private void Refill()
        {
            SetItems(source == null ? Enumerable.Empty<T>() : source.Where(filter).ToList());
        }
    }
}
