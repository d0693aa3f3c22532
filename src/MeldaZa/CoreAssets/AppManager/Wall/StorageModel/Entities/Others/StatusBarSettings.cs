/*
 * Holds the status bar's coordinate display switch and two precision numbers as a data contract; a
 * new instance has the switch off and both precisions at 0.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Name = "StatusBarSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class StatusBarSettings
    {
        public StatusBarSettings()
        {
        }

        public StatusBarSettings(StatusBarSettings other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Assigns all three values from the source after rejecting a null one.
            ShowCoordinates = other.ShowCoordinates;
            FloatingPointPrecision = other.FloatingPointPrecision;
            FootInchPrecision = other.FootInchPrecision;
        }

        [DataMember(Name = "ShowCoordinates", Order = 0)]
        public bool ShowCoordinates { get; set; }

        [DataMember(Name = "FloatingPointPrecision", Order = 10)]
        public int FloatingPointPrecision { get; set; }

        [DataMember(Name = "FootInchPrecision", Order = 20)]
        public int FootInchPrecision { get; set; }
    }
}
