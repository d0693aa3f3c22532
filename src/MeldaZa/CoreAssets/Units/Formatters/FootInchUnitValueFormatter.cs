/*
 * Formats lengths held in feet as foot-and-inch text through FootInchConverter, and turns such
 * text or plain numbers back into invariant round-trip numbers of feet. Rounding and tolerance
 * work in steps of 1/(12·Precision) foot, with Precision below 1 counting as 1.
 */
using System;
using System.Globalization;
using UnitConversion;

namespace MeldaZa.CoreAssets.Units.Formatters
{
    /// <summary>
    /// Shows lengths given in feet as feet, inches and an inch fraction, e.g. 5' 2 1/2". The
    /// precision is the denominator of the smallest inch fraction (2, 4, 8, 16, 32).
    /// </summary>
    public class FootInchUnitValueFormatter : IUnitValueFormatter
    {
        public FootInchUnitValueFormatter(int precision)
        {
            Precision = precision;
            GridAlignment = UnitValueAlignment.Right;
        }

        public int Precision { get; set; }

        public UnitValueAlignment GridAlignment { get; set; }

        /// <summary>
        /// Half of the smallest inch fraction, in feet.
        /// </summary>
        public double SmallValue => 0.5 / (12.0 * Math.Max(1, Precision));

        public string CreateDisplayValue(string boundValue)
        {
            // Bound text that is not an invariant number is shown as it is, not rejected.
            if (!double.TryParse(boundValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return boundValue;
            }

            return CreateDisplayValue(value);
        }

        public string CreateDisplayValue(double value)
        {
            return FootInchConverter.FormatFeet(value, Math.Max(1, Precision));
        }

        public string CreateBoundValue(string displayValue)
        {
            if (FootInchConverter.IsFootString(displayValue))
            {
                return FootInchConverter.ParseFeet(displayValue).ToString("R", CultureInfo.InvariantCulture);
            }

            // Plain numbers are read as feet in the current culture; thousands separators are not
            // accepted, and unparsable text is returned unchanged.
            if (double.TryParse(displayValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double feet))
            {
                return feet.ToString("R", CultureInfo.InvariantCulture);
            }

            return displayValue;
        }

        public double Round(double value)
        {
            double steps = 12.0 * Math.Max(1, Precision);
            // With Precision 16 there are 192 steps per foot: 5.21 ft × 192 = 1000.32, rounded to
            // 1000, giving 5.208333 ft, which is 5' 2 1/2".
            return Math.Round(value * steps, MidpointRounding.AwayFromZero) / steps;
        }

        public bool IsWithinTolerance(double value, double otherValue)
        {
            return Math.Abs(value - otherValue) < SmallValue;
        }
    }
}
