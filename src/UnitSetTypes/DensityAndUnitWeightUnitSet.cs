/*
 * Ties the shared unit-set behaviour to the DensityAndUnitWeightUnit code type used for
 * compatibility checks and conversion.
 */
namespace UnitSetTypes
{
    using MeldaZa.CoreAssets;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.CoreAssets.Units.UnitSets;

    /// <summary>Represents a set of <see cref="DensityAndUnitWeightUnit"/> units.</summary>
    internal sealed class DensityAndUnitWeightUnitSet : UnitSetBase<DensityAndUnitWeightUnit>
    {
        /// <summary>
        /// Units given here skip the type check that Add applies.
        /// </summary>
        public DensityAndUnitWeightUnitSet(UnitSystem unitSystem, params IUnit[] units) : base(unitSystem, units)
        {
        }
    }
}
