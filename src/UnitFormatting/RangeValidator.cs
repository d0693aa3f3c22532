using System;
using System.Globalization;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace UnitFormatting
{
    /// <summary>
    /// Checks that a value lies between an optional minimum and an optional maximum, each bound
    /// included or excluded; a value within the formatter's tolerance of an included bound passes.
    /// The error message shows the bounds as the formatter displays them.
    /// </summary>
    internal sealed class RangeValidator : IFormattedValueFactory
    {
        private readonly double? minValue;
        private readonly double? maxValue;
        private readonly bool includeMin;
        private readonly bool includeMax;

        public RangeValidator(double? minValue, double? maxValue, bool includeMin = true, bool includeMax = true)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.includeMin = includeMin;
            this.includeMax = includeMax;
        }

        public double? MinValue => minValue;

        /// <summary>
        /// Leaves out trailing zeros of the decimals of the bounds shown in the message.
        /// </summary>
        public bool TrimTrailingZeroes { get; set; }

        /// <summary>
        /// Compares the values rounded by the formatter (as they are shown) instead of the raw values.
        /// </summary>
        public bool ForceFormatter { get; set; }

        /// <summary>
        /// Factor from the checked values to the displayed ones (e.g. 100 for percent).
        /// </summary>
        public double DisplayValueMultiplier { get; set; } = 1.0;

        public RangeCheckResult FormatValue(IUnitValueFormatter formatter, double value, string format)
        {
            if (IsAboveMin(formatter, value) && IsBelowMax(formatter, value))
            {
                return RangeCheckResult.Success;
            }

            if (!maxValue.HasValue)
            {
                return new RangeCheckResult(Strings.StringTheValueShallBeGreaterThanX.FormatString(Display(formatter, minValue.Value, format)));
            }

            string min = minValue.HasValue ? Display(formatter, minValue.Value, format) : "-∞";
            return new RangeCheckResult(Strings.StringTheValueShallBeGreaterOrEqualToXAndSmallerOrEqualToY.FormatString(min, Display(formatter, maxValue.Value, format)));
        }

        private bool IsAboveMin(IUnitValueFormatter formatter, double value)
        {
            if (!minValue.HasValue)
            {
                return true;
            }

            double bound = minValue.Value;
            if (ForceFormatter && formatter != null)
            {
                value = formatter.Round(value);
                bound = formatter.Round(bound);
            }

            if (includeMin)
            {
                return value >= bound || (formatter != null && formatter.IsWithinTolerance(value, bound));
            }

            return value > bound && (formatter == null || !formatter.IsWithinTolerance(value, bound));
        }

        private bool IsBelowMax(IUnitValueFormatter formatter, double value)
        {
            if (!maxValue.HasValue)
            {
                return true;
            }

            double bound = maxValue.Value;
            if (ForceFormatter && formatter != null)
            {
                value = formatter.Round(value);
                bound = formatter.Round(bound);
            }

            if (includeMax)
            {
                return value <= bound || (formatter != null && formatter.IsWithinTolerance(value, bound));
            }

            return value < bound && (formatter == null || !formatter.IsWithinTolerance(value, bound));
        }

        private string Display(IUnitValueFormatter formatter, double bound, string format)
        {
            double shown = bound * DisplayValueMultiplier;
            string text = formatter != null ? formatter.CreateDisplayValue(shown) : shown.ToString(CultureInfo.CurrentCulture);
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (TrimTrailingZeroes && text.Contains(separator))
            {
                text = text.TrimEnd('0');
                if (text.EndsWith(separator, StringComparison.Ordinal))
                {
                    text = text.Substring(0, text.Length - separator.Length);
                }
            }

            return string.IsNullOrEmpty(format) ? text : text + " " + format;
        }
    }
}
