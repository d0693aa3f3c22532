/*
 * Ties a unit's enum code and type to its symbol and to the formatter that renders its values.
 */
namespace MeldaZa.CoreAssets.Units.UnitSets
{
    public interface IUnit
    {
        System.Type UnitType { get; }

        IUnitSymbol UnitSymbol { get; }

        MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter UnitValueFormatter { get; }

        System.Enum UnitCode { get; }
    }
}
