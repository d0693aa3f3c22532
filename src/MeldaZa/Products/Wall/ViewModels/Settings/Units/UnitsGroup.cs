/*
 * Holds a named group of unit view models for binding, which starts expanded and raises changing
 * and changed notifications only when IsExpanded actually changes.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.ViewModels.Settings.Units
{
    internal sealed class UnitsGroup : NotifyPropertyChangedObjectBase
    {
        private bool isExpanded;
        private readonly string name;
        /// <summary>
        /// The collection is created once and its reference never changes, so bindings to Units
        /// stay valid while AddUnit fills it.
        /// </summary>
        private readonly RadObservableCollection<NamedViewModelBase> units = new RadObservableCollection<NamedViewModelBase>();

        public UnitsGroup(string name)
        {
            this.name = name;
            isExpanded = true;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Assigning the current value raises no notifications.
                if (isExpanded != value)
                {
                    RaisePropertyChanging(nameof(IsExpanded));
                    isExpanded = value;
                    RaisePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public RadObservableCollection<NamedViewModelBase> Units
        {
            get { return units; }
        }

        public void AddUnit(NamedViewModelBase unit)
        {
            Units.Add(unit);
        }
    }
}
