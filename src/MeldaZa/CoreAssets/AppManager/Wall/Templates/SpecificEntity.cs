/*
 * Lets template entries state which unit systems and design codes they apply to, and maps the
 * current unit system and design code onto the same spec values so the two can be compared, as
 * TemplatesValidator does with HasFlag on unit systems.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// A template entry that applies only to some unit systems and design codes.
    /// </summary>
    internal interface ISpecificEntity
    {
        UnitSystemSpecs UnitSystems { get; }

        DesignCodeSpecs DesignCodes { get; }
    }

    internal static class SpecsConverter
    {
        /// <summary>
        /// Any unit system other than SIMetric maps to USCustomary.
        /// </summary>
        public static UnitSystemSpecs ToSpecs(UnitSystem unitSystem)
        {
            return unitSystem == UnitSystem.SIMetric ? UnitSystemSpecs.Metric : UnitSystemSpecs.USCustomary;
        }

        /// <summary>
        /// Maps one design code to its spec; a value not listed in the switch throws
        /// ArgumentOutOfRangeException rather than matching nothing.
        /// </summary>
        public static DesignCodeSpecs ToSpecs(DesignCode designCode)
        {
            switch (designCode)
            {
                case DesignCode.ACI02: return DesignCodeSpecs.ACI02;
                case DesignCode.CSA94: return DesignCodeSpecs.CSA94;
                case DesignCode.ACI05: return DesignCodeSpecs.ACI05;
                case DesignCode.CSA04: return DesignCodeSpecs.CSA04;
                case DesignCode.ACI08: return DesignCodeSpecs.ACI08;
                case DesignCode.ACI11: return DesignCodeSpecs.ACI11;
                case DesignCode.CSA14: return DesignCodeSpecs.CSA14;
                case DesignCode.ACI14: return DesignCodeSpecs.ACI14;
                default: throw new ArgumentOutOfRangeException(nameof(designCode), designCode, null);
            }
        }
    }
}
