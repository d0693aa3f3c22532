/*
 * Extension methods that pick entities by unit system and design code. Both arguments are
 * converted to spec flags through SpecsConverter, and an entity matches when its UnitSystems and
 * DesignCodes flag sets contain those flags. FirstForSpecs adds a ranking that prefers entities
 * tied to exactly the requested flag, using EnumerateFlags inside the IsOnly checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.Units;
using TemplateParsing;

namespace DesignCodeSupport
{
    internal static class DesignCodeExtensions
    {
        public static T FirstForSpecs<T>(this ICollection<T> items, UnitSystem unitSystem, DesignCode designCode)
            where T : ISpecificEntity
        {
            if (items == null)
            {
                return default(T);
            }

            var unitSpecs = SpecsConverter.ToSpecs(unitSystem);
            var designSpecs = SpecsConverter.ToSpecs(designCode);

            // First pass: both flag sets must hold exactly the requested flag and nothing else.
            var match = items.FirstOrDefault(x => IsOnly(x.UnitSystems, unitSpecs) && IsOnly(x.DesignCodes, designSpecs));
            if (match != null)
            {
                return match;
            }

            // Second pass keeps the unit system exact but lets DesignCodes carry other codes; an
            // entity marked for codes A and B, asked for A, is found here.
            match = items.FirstOrDefault(x => IsOnly(x.UnitSystems, unitSpecs) && x.DesignCodes.HasFlag(designSpecs));
            if (match != null)
            {
                return match;
            }

            // Last pass accepts any entity whose flags contain both requested ones, and returns
            // default(T) when none does.
            return items.FirstOrDefault(x => x.UnitSystems.HasFlag(unitSpecs) && x.DesignCodes.HasFlag(designSpecs));
        }

        public static IList<T> WhereForSpecs<T>(this ICollection<T> items, UnitSystem unitSystem, DesignCode designCode)
            where T : ISpecificEntity
        {
            return items.Where(x => x.MatchesSpecs(unitSystem, designCode)).ToList();
        }

        public static bool MatchesSpecs(this ISpecificEntity entity, UnitSystem unitSystem, DesignCode designCode)
        {
            var unitSpecs = SpecsConverter.ToSpecs(unitSystem);
            var designSpecs = SpecsConverter.ToSpecs(designCode);
            return entity.DesignCodes.HasFlag(designSpecs) && entity.UnitSystems.HasFlag(unitSpecs);
        }

        /// <summary>
        /// Yields each defined member of the enum whose bits are all set in value, in
        /// Enum.GetValues order.
        /// </summary>
        public static IEnumerable<Enum> EnumerateFlags(Enum value)
        {
            foreach (Enum flag in Enum.GetValues(value.GetType()))
            {
                if (value.HasFlag(flag))
                {
                    yield return flag;
                }
            }
        }

        private static bool IsOnly(DesignCodeSpecs value, DesignCodeSpecs expected)
        {
            // Passes only when exactly one defined member is set in value and it equals expected.
            var flags = EnumerateFlags(value).OfType<DesignCodeSpecs>().ToList();
            return flags.Count == 1 && flags[0] == expected;
        }

        private static bool IsOnly(UnitSystemSpecs value, UnitSystemSpecs expected)
        {
            var flags = EnumerateFlags(value).OfType<UnitSystemSpecs>().ToList();
            return flags.Count == 1 && flags[0] == expected;
        }
    }
}
