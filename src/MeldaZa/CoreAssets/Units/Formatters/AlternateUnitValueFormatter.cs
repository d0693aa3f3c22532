using System;
using System.Globalization;

namespace MeldaZa.CoreAssets.Units.Formatters
{
    /// <summary>
    /// Like <see cref="FloatingPointUnitValueFormatter"/>, but leaves out trailing zeros of the
    /// decimals (2.50 is shown as 2.5).
    /// </summary>
    public class AlternateUnitValueFormatter : FloatingPointUnitValueFormatter
    {
        public AlternateUnitValueFormatter(int precision)
            : base(precision)
        {
        }

        public override string CreateDisplayValue(double value)
        {
            string format = Precision > 0 ? "0." + new string('#', Precision) : "0";
            return Round(value).ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
