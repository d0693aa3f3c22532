/*
 * Ties the shared unit-set behaviour to the AngleUnit code type, so units added through Add or
 * passed to Convert must report AngleUnit as their UnitType.
 */
namespace UnitSetTypes
{
    using System.Diagnostics.CodeAnalysis;
    using MeldaZa.CoreAssets;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.CoreAssets.Units.UnitSets;

    /// <summary>Represents a set of <see cref="AngleUnit"/> units.
    /// </summary>
    internal sealed class AngleUnitSet : UnitSetBase<AngleUnit>
    {
        #region Constructors (1) 

        /// <summary>
        /// Units given here are placed into the set without the type check that Add applies.
        /// </summary>
        public AngleUnitSet(UnitSystem unitSystem, params IUnit[] units) : base(unitSystem, units)
        {
        }

        #endregion Constructors 
    }
}
