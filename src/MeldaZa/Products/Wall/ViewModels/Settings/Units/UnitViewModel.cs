/*
 * Presents one unit setting, a unit plus its display precision, on a shared IWallUnits object. It
 * reads and writes both only through the supplied delegates, so one class serves any enum unit
 * type. Unit choices are fixed at construction and labelled with their symbols. Precision choices
 * are rebuilt whenever the unit changes: foot-inch length uses fractional steps, leaving it
 * restores the default precision, and every other case offers decimal places from zero to a
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Data;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using Object = System.Object;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.AppManager;
using System.Globalization;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.UnitSets;

namespace MeldaZa.Products.Wall.ViewModels.Settings.Units
{
    internal sealed class UnitViewModel<T> : NamedViewModelBase where T : System.Enum
    {
        private readonly IWallUnits _units;
        /// <summary>
        /// Read only when a length unit switches away from foot-inch, to pick the precision to
        /// restore.
        /// </summary>
        private readonly IWallUnits _defaultUnits;
        private readonly Func<IWallUnits, T> _getSelectedUnit;
        private readonly Action<IWallUnits, T> _setSelectedUnit;
        private readonly Func<IWallUnits, int> _getPrecision;
        private readonly Action<IWallUnits, int> _setPrecision;
        /// <summary>
        /// Highest decimal-place count offered; the list runs from zero up to and including this
        /// value.
        /// </summary>
        private readonly int _maxAvailablePrecision;

        private readonly RadObservableCollection<ComboItem<T>> _availableUnits = new RadObservableCollection<ComboItem<T>>();
        private readonly RadObservableCollection<ComboItem<int>> _availablePrecision = new RadObservableCollection<ComboItem<int>>();



        public UnitViewModel(
            IWallUnits units,
            IWallUnits defaultUnits,
            string name,
            Func<IWallUnits, T> getSelectedUnit,
            Action<IWallUnits, T> setSelectedUnit,
            Func<IWallUnits, int> getPrecision, 
            Action<IWallUnits, int> setPrecision,
            IReadOnlyList<T> availableUnits,
            int maxAvailablePrecision)
        {
            this.Name = name;
            this._units = units;
            this._defaultUnits = defaultUnits;
            this._getSelectedUnit = getSelectedUnit;
            this._setSelectedUnit = setSelectedUnit;
            this._getPrecision = getPrecision;
            this._setPrecision = setPrecision;
            this._maxAvailablePrecision = maxAvailablePrecision;

            this.AvailableUnits.AddRange(availableUnits.Select(a => new ComboItem<T>(a, UnitSymbolProvider.GetUnitSymbol(a).Symbol)));
            // This is not a user selection, so the stored precision is kept; prevUnit is only
            // default(T) here.
            this.InitializePrecisions(isUserSelection: false, default);
        }

        public RadObservableCollection<ComboItem<T>> AvailableUnits => this._availableUnits;
        public RadObservableCollection<ComboItem<int>> AvalablePrecisions => this._availablePrecision;



        public T SelectedUnit
        {
            get { return this._getSelectedUnit(this._units); }
            set
            {
                if (!SelectedUnit.Equals(value))
                {
                    // Captured before the write so InitializePrecisions can tell whether the
                    // previous unit was foot-inch.
                    var prevUnit = SelectedUnit;

                    RaisePropertyChanging(nameof(SelectedUnit));
                    this._setSelectedUnit(this._units, value);
                    // Runs before PropertyChanged so listeners see the rebuilt precision list and
                    // the adjusted precision.
                    this.InitializePrecisions(isUserSelection: true, prevUnit);
                    RaisePropertyChanged(nameof(SelectedUnit));
                }
            }
        }

        public int SelectedPrecision
        {
            get { return this._getPrecision(this._units); }
            set
            {
                // Notifications fire even when the value is unchanged.
                RaisePropertyChanging(nameof(SelectedPrecision));
                this._setPrecision(this._units, value);
                RaisePropertyChanged(nameof(SelectedPrecision));
            }
        }
        private void InitializePrecisions(bool isUserSelection, T prevUnit)
        {
            // Read before clearing so the same precision can be reapplied once the list is
            // rebuilt.
            var currentPrecision = SelectedPrecision;

            this.AvalablePrecisions.Clear();

            if (this.SelectedUnit is LengthUnit)
            {
                // The generic value must be boxed to object before it can be cast to LengthUnit.
                var currentLengthUnit = (LengthUnit)(object)this._getSelectedUnit(this._units);
                if (currentLengthUnit == LengthUnit.FootInch)
                {
                    // Here the precision is a fraction denominator, e.g. 8 means the nearest 1/8
                    // inch.
                    this.AvalablePrecisions.Add(new ComboItem<int>( 2, "1/2\""));
                    this.AvalablePrecisions.Add(new ComboItem<int>( 4, "1/4\""));
                    this.AvalablePrecisions.Add(new ComboItem<int>( 8, "1/8\""));
                    this.AvalablePrecisions.Add(new ComboItem<int>( 16, "1/16\""));

                    if (isUserSelection)
                    {
                        // Only an actual switch to foot-inch resets the precision to a quarter
                        // inch; at construction the stored value stays.
                        SelectedPrecision = 4;
                    }
                    return;
                }
                else if ((LengthUnit)(object)prevUnit == LengthUnit.FootInch)
                {
                    this.AvalablePrecisions.AddRange(Enumerable.Range(0, _maxAvailablePrecision + 1).Select(a => new ComboItem<int>(a, a.ToString(CultureInfo.InvariantCulture))));
                    // Leaving foot-inch takes the default units' precision, because the stored
                    // denominator is not a decimal-place count.
                    SelectedPrecision = this._getPrecision(this._defaultUnits);
                    return;
                }
            }

            // With a maximum of 3, this yields 0, 1, 2 and 3.
            this.AvalablePrecisions.AddRange(Enumerable.Range(0, _maxAvailablePrecision + 1).Select(a => new ComboItem<int>(a, a.ToString(CultureInfo.InvariantCulture))));
            SelectedPrecision = currentPrecision;
        }

    }
}
