/*
 * Keeps an ordered list of units whose codes belong to the enum TUnit and converts values between
 * them with a UnitConverter built for that enum. A unit counts as compatible when its UnitType
 * equals typeof(TUnit); Add and Convert enforce this, but units handed to the constructor are
 * stored unchecked. Both GetUnit lookups return the first matching unit in insertion order and
 * throw when none matches.
 */
namespace UnitSetTypes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CoreUtilities;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.CoreAssets.Units.UnitSets;
    using UnitConversion;

    /// <summary>Represents a set of units of a single unit type.</summary>
    /// <typeparam name="TUnit">The enumeration of unit codes the set holds.</typeparam>
    internal class UnitSetBase<TUnit> : UnitSetConverterBase, IUnitSet where TUnit : struct, IComparable
    {
        private readonly List<IUnit> units;
        private readonly IUnitConverter<TUnit> converter;
        private Type unitType;
        private UnitSystem unitSystem;

        public UnitSetBase(UnitSystem unitSystem, params IUnit[] units)
        {
            this.units = new List<IUnit>();
            this.converter = new UnitConverter<TUnit>();
            this.UnitType = typeof(TUnit);
            this.UnitSystem = unitSystem;
            // A null params array leaves the set empty rather than failing.
            if (units != null)
            {
                this.units.AddRange(units);
            }
        }

        public Type UnitType
        {
            get
            {
                return this.unitType;
            }

            private set
            {
                this.unitType = value;
            }
        }

        public UnitSystem UnitSystem
        {
            get
            {
                return this.unitSystem;
            }

            private set
            {
                this.unitSystem = value;
            }
        }

        public IEnumerable<IUnit> Units
        {
            get { return this.units; }
        }

        public void AddRange(params IUnit[] unitSetUnits)
        {
            if (unitSetUnits != null)
            {
                foreach (IUnit unitSetUnit in unitSetUnits)
                {
                    this.Add(unitSetUnit);
                }
            }
        }

        public IUnit GetUnit(string unitName)
        {
            // The comparison is ordinal and case-sensitive; with duplicate names the
            // earliest-added unit wins, and no match makes First throw InvalidOperationException.
            return this.Units.First(unit => string.Equals(unit.UnitSymbol.Name, unitName));
        }

        public IUnit GetUnit(Enum unitCode)
        {
            Guard.RequireNotNull(unitCode, "unitCode", Component.Units, "{93AAC27A-0753-45B6-899F-CD5D6C2386A8}");
            Type codeType = unitCode.GetType();
            // The type test does not depend on the unit, so a code from another enum matches
            // nothing and First throws instead of returning a wrong unit.
            return this.Units.First(unit => codeType == this.UnitType && unit.UnitCode.Equals(unitCode));
        }

        public double Convert(IUnit fromUnit, IUnit toUnit, double value)
        {
            Guard.RequireNotNull(fromUnit, "fromUnit", Component.Units, "{5C446A32-C7AD-448D-B968-03EDD104025A}");
            Guard.RequireNotNull(toUnit, "toUnit", Component.Units, "{A592585D-4BFD-4CE8-A051-2495D3CA2B9B}");
            if (!this.IsCompatible(fromUnit))
            {
                throw new InvalidCastException();
            }

            if (!this.IsCompatible(toUnit))
            {
                throw new InvalidCastException();
            }

            // Only the identical instance short-circuits; two distinct units with equal codes
            // still go through the converter.
            if (!ReferenceEquals(fromUnit, toUnit))
            {
                // Casting through object unboxes the Enum-typed code into TUnit, which succeeds
                // only if the boxed code really is a TUnit.
                return this.converter.Convert((TUnit)(object)fromUnit.UnitCode, (TUnit)(object)toUnit.UnitCode, value);
            }

            return value;
        }

        public IUnitSet Add(IUnit unitSetUnit)
        {
            Guard.RequireNotNull(unitSetUnit, "unitSetUnit", Component.Units, "{7A813FBF-82D8-43B4-966B-C6AF4647632C}");
            if (!this.IsCompatible(unitSetUnit))
            {
                // The message pairs the rejected unit's symbol name with the type this set
                // expects, for example "ft System.Int32".
                throw new InvalidCastException(unitSetUnit.UnitSymbol.Name + " " + this.UnitType);
            }

            this.units.Add(unitSetUnit);
            return this;
        }

        private bool IsCompatible(IUnit unitSetUnit)
        {
            // Rejects units that report no UnitType instead of comparing null against this set's
            // type.
            return unitSetUnit.UnitType != null && unitSetUnit.UnitType == this.UnitType;
        }
    }
}
