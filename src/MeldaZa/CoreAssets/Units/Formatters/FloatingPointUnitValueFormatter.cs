using System;
using System.Globalization;

namespace MeldaZa.CoreAssets.Units.Formatters
{
    /// <summary>
    /// Shows values as decimal numbers with a fixed number of decimals (the precision). Bound
    /// values are the numbers written with the invariant culture; displayed values use the current
    /// culture.
    /// </summary>
    public class FloatingPointUnitValueFormatter : IUnitValueFormatter
    {
        public FloatingPointUnitValueFormatter(int precision)
        {
            Precision = precision;
            GridAlignment = UnitValueAlignment.Right;
        }

        public int Precision { get; set; }

        public UnitValueAlignment GridAlignment { get; set; }

        /// <summary>
        /// Half a unit of the last shown decimal.
        /// </summary>
        public double SmallValue => 0.5 * Math.Pow(10.0, -Precision);

        public string CreateDisplayValue(string boundValue)
        {
            if (!double.TryParse(boundValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return boundValue;
            }

            return CreateDisplayValue(value);
        }

        public virtual string CreateDisplayValue(double value)
        {
            return Round(value).ToString("F" + Math.Max(0, Precision), CultureInfo.CurrentCulture);
        }

        public virtual string CreateBoundValue(string displayValue)
        {
            if (!double.TryParse(displayValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double value))
            {
                return displayValue;
            }

            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public double Round(double value)
        {
            return Math.Round(value, Math.Max(0, Math.Min(15, Precision)), MidpointRounding.AwayFromZero);
        }

        public bool IsWithinTolerance(double value, double otherValue)
        {
            return Math.Abs(value - otherValue) < SmallValue;
        }
    }
}
