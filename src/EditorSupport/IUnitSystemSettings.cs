/*
 * Holds the current unit system as one settable property.
 */
using MeldaZa.CoreAssets.Units;

namespace EditorSupport
{
    internal interface IUnitSystemSettings
    {
        UnitSystem CurrentUnitsystem { get; set; }
    }
}
