namespace UnitFormatting
{
    using MeldaZa.CoreAssets.Units.Formatters;

    /// <summary>
    /// A rule that accepts every value.
    /// </summary>
    internal sealed class AlwaysValidUnitRule : IFormattedValueFactory
    {
        public RangeCheckResult FormatValue(IUnitValueFormatter unitValueFormatter, double value, string formattedSymbol)
        {
            // Ignores all arguments and returns a new result each call. Callers must test IsValid
            // rather than compare with RangeCheckResult.Success.
            return new RangeCheckResult(true);
        }
    }
}
