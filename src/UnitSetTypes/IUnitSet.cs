/*
 * Unit set extending the converter with an Add that returns the set for chaining, a params
 * AddRange, lookup by name or enum, and its type, system and units.
 */
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.UnitSets;

using System;
using System.Collections.Generic;

namespace UnitSetTypes
{
    public interface IUnitSet : UnitSetConverterBase
    {
        IUnitSet Add(IUnit unit);
        void AddRange(params IUnit[] units);
        IUnit GetUnit(string name);
        IUnit GetUnit(Enum unit);
        Type UnitType
        {
            get;
        }

        UnitSystem UnitSystem
        {
            get;
        }

        IEnumerable<IUnit> Units
        {
            get;
        }
    }
}
