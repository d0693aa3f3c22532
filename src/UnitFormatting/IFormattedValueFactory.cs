/*
 * Formats a value with a given formatter and format string, returning a range-check result.
 */
using MeldaZa.CoreAssets.Units.Formatters;

namespace UnitFormatting
{
    internal interface IFormattedValueFactory
    {
        RangeCheckResult FormatValue(IUnitValueFormatter formatter, double value, string format);
    }
}
