/*
 * Holds a unit's name and symbols, plus each symbol wrapped in square or round brackets: mm² gives
 * [mm²] and (mm²).
 */
namespace MeldaZa.CoreAssets.Units.UnitSets
{
    /// <summary>
    /// The display strings of one unit.
    /// </summary>
    public sealed class UnitSymbol : IUnitSymbol
    {
        public UnitSymbol(string name, string symbol, string alternativeSymbol)
        {
            Name = name;
            Symbol = symbol;
            AlternativeSymbol = alternativeSymbol;
            // The bracketed properties stay null until this runs.
            RefreshSymbols();
        }

        public string Symbol { get; }

        public string SquareFormattedSymbol { get; private set; }

        public string RoundFormattedSymbol { get; private set; }

        public string Name { get; }

        public string AlternativeSymbol { get; }

        public string SquareFormattedAlternativeSymbol { get; private set; }

        public string RoundFormattedAlternativeSymbol { get; private set; }

        public void RefreshSymbols()
        {
            // Symbol and AlternativeSymbol are read-only, so each refresh builds the same strings;
            // a null symbol is concatenated as empty text, giving [] and ().
            SquareFormattedSymbol = "[" + Symbol + "]";
            RoundFormattedSymbol = "(" + Symbol + ")";
            SquareFormattedAlternativeSymbol = "[" + AlternativeSymbol + "]";
            RoundFormattedAlternativeSymbol = "(" + AlternativeSymbol + ")";
        }

        public override string ToString()
        {
            return Symbol;
        }
    }
}
