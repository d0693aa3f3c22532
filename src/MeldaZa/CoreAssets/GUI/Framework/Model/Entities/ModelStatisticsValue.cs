/*
 * Holds one named statistic as a raw numeric value plus its display text, with change
 * notifications for each of the three properties. Each setter compares against the stored value
 * and raises PropertyChanging and PropertyChanged around the write only when the value differs.
 * The two values are independent, so setting RealValue does not update DisplayValue.
 */
using System.Runtime.CompilerServices;

using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Entities
{
    public sealed class ModelStatisticsValue : NotifyPropertyChangedObjectBase, IModelStatisticsValue
    {
        #region Fields

        private string name;

        private double realValue;

        private string displayValue;

        #endregion Fields

        #region Constructors

        public ModelStatisticsValue()
        {
        }

        #endregion Constructors

        #region Interface Implementations

        #region IModelStatisticsValue

        public string Name
        {
            get => name;

            set
            {
                if (name != value)
                {
                    RaisePropertyChanging();

                    name = value;

                    RaisePropertyChanged();
                }
            }
        }

        public double RealValue
        {
            get => realValue;

            set
            {
                // The check uses !=, so assigning NaN over a stored NaN still counts as a change
                // and raises both events.
                if (realValue != value)
                {
                    RaisePropertyChanging();

                    realValue = value;

                    RaisePropertyChanged();
                }
            }
        }

        public string DisplayValue
        {
            get => displayValue;

            set
            {
                if (displayValue != value)
                {
                    RaisePropertyChanging();

                    displayValue = value;

                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #endregion Interface Implementations
    }
}
