/*
 * Holds a unit system and a unit type as a read-only pair; GetInfo builds one from its two
 * arguments.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.Units;

namespace UnitSupport
{
    /// <summary>
    /// The unit a template parameter is entered in.
    /// </summary>
    public sealed class UnitParameterInfo
    {
        public UnitParameterInfo(UnitSystem unitSystem, UnitType unit)
        {
            UnitSystem = unitSystem;
            Unit = unit;
        }

        public UnitSystem UnitSystem { get; }

        public UnitType Unit { get; }
    }

    internal static class UnitParameterInfoProvider
    {
        public static UnitParameterInfo GetInfo(UnitSystem unitSystem, UnitType unit)
        {
            // A new instance is made on every call, so equal arguments still give distinct
            // objects.
            return new UnitParameterInfo(unitSystem, unit);
        }
    }
}
