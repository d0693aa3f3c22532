/*
 * Declares the symbol texts of a unit, each plain and in square- and round-formatted variants,
 * plus an alternative symbol and a call to refresh them all.
 */
namespace MeldaZa.CoreAssets.Units.UnitSets
{
    public interface IUnitSymbol
    {
        string Symbol { get; }

        string SquareFormattedSymbol { get; }

        string RoundFormattedSymbol { get; }

        string Name { get; }

        string AlternativeSymbol { get; }

        string SquareFormattedAlternativeSymbol { get; }

        string RoundFormattedAlternativeSymbol { get; }

        void RefreshSymbols();
    }
}
