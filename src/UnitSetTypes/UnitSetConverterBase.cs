/*
 * Converts a double value from one unit to another.
 */
using MeldaZa.CoreAssets.Units.UnitSets;

namespace UnitSetTypes
{
    public interface UnitSetConverterBase
    {
        double Convert(IUnit from, IUnit to, double value);
    }
}
