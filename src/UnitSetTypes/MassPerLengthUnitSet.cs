/*
 * Ties the shared unit-set behaviour to the MassPerLengthUnit code type, which decides which units
 * Add accepts and Convert handles.
 */
namespace UnitSetTypes
{
    using MeldaZa.CoreAssets;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.CoreAssets.Units.UnitSets;

    /// <summary>Represents a set of <see cref="MassPerLengthUnit"/> units.
    /// </summary>
    internal sealed class MassPerLengthUnitSet : UnitSetBase<MassPerLengthUnit>
    {
        #region Constructors (1) 

        /// <summary>
        /// Units given here enter the set unchecked, unlike units added through Add.
        /// </summary>
        public MassPerLengthUnitSet(UnitSystem unitSystem, params IUnit[] units) : base(unitSystem, units)
        {
        }

        #endregion Constructors 
    }
}
