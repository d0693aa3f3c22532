/*
 * Holds the unit system chosen for editing as a settable value.
 */
using MeldaZa.CoreAssets.Units;

namespace EditorSupport
{
    internal sealed class UnitSystemEditionContext : IUnitSystemSettings
    {
        public UnitSystem CurrentUnitsystem { get; set; }
    }
}
