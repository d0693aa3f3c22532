/*
 * Holds the dynamic input switches and a numeric precision as a data contract, with a copy
 * constructor that assigns all four values.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Name = "DynamicInputSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class DynamicInputSettings
    {

        /// <summary>
        /// Precision starts at 2 in both constructors, but DataContractSerializer skips
        /// initializers, so data without Precision loads as 0. Its Order of 30 places it after the
        /// three switches in the stream.
        /// </summary>
        [DataMember(Name = "Precision", Order = 30)]
        public int Precision { get; set; } = 2;

        public DynamicInputSettings(DynamicInputSettings other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            ShowPrompt = other.ShowPrompt;
            ShowInputBoxes = other.ShowInputBoxes;
            Enabled = other.Enabled;
            Precision = other.Precision;
        }

        public DynamicInputSettings()
        {
        }

        [DataMember(Name = "ShowPrompt", Order = 0)]
        public bool ShowPrompt { get; set; }

        [DataMember(Name = "ShowInputBoxes", Order = 10)]
        public bool ShowInputBoxes { get; set; }

        [DataMember(Name = "Enabled", Order = 20)]
        public bool Enabled { get; set; }
    }
}
