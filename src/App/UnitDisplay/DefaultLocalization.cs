/*
 * Supplies fixed display labels for the design codes and unit systems, keyed by their enum values.
 * Eight design codes and two unit systems are the only entries, so a lookup of any other value
 * finds nothing.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;
using System.Collections.Generic;

namespace App.UnitDisplay
{
    internal sealed class DefaultLocalization : ILocalizationFacade
    {
        public IDictionary<DesignCode, string> AvailableDesignCodes => _availableDesignCodes;
        public IDictionary<UnitSystem, string> AvailableUnitSystems => _availableUnitSystems;

        /// <summary>
        /// Each instance builds its own dictionaries, and the properties above return these same
        /// instances rather than copies.
        /// </summary>
        private readonly IDictionary<DesignCode, string> _availableDesignCodes = new Dictionary<DesignCode, string>()
            {
                { DesignCode.ACI14, "ACI 318-14" },
                { DesignCode.ACI11, "ACI 318-11" },
                { DesignCode.ACI08, "ACI 318-08" },
                { DesignCode.ACI05, "ACI 318-05" },
                { DesignCode.ACI02, "ACI 318-02" },
                { DesignCode.CSA14, "CSA A23.3-14" },
                { DesignCode.CSA04, "CSA A23.3-04" },
                { DesignCode.CSA94, "CSA A23.3-94" },
            };
        private readonly IDictionary<UnitSystem, string> _availableUnitSystems = new Dictionary<UnitSystem, string>()
            {
                { UnitSystem.USCustomary, "English" },
                { UnitSystem.SIMetric, "Metric" },
            };
    }
}
