/*
 * Groups the drawing grid, dynamic input, snapping and status bar settings into one serializable
 * object. The default constructor creates each part with that part's own default constructor. The
 * copy constructor copies each part through that part's copy constructor, so a copy shares no
 * settings object with its source.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Name = "DraftingSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class DraftingSettings
    {
        public DraftingSettings()
        {
            DrawingGridSettings = new DrawingGridSettings();
            DynamicInputSettings = new DynamicInputSettings();
            SnappingSettings = new SnappingSettings();
            StatusBarSettings = new StatusBarSettings();
        }

        public DraftingSettings(DraftingSettings other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Each part's copy constructor throws ArgumentNullException if that part is null. A
            // part can be null after deserializing data that lacks it, because
            // DataContractSerializer does not run this class's constructors.
            DrawingGridSettings = new DrawingGridSettings(other.DrawingGridSettings);
            DynamicInputSettings = new DynamicInputSettings(other.DynamicInputSettings);
            SnappingSettings = new SnappingSettings(other.SnappingSettings);
            StatusBarSettings = new StatusBarSettings(other.StatusBarSettings);
        }

        [DataMember(Name = "DrawingGridSettings", Order = 0)]
        public DrawingGridSettings DrawingGridSettings { get; set; }

        [DataMember(Name = "DynamicInputSettings", Order = 10)]
        public DynamicInputSettings DynamicInputSettings { get; set; }

        [DataMember(Name = "SnappingSettings", Order = 20)]
        public SnappingSettings SnappingSettings { get; set; }

        [DataMember(Name = "StatusBarSettings", Order = 30)]
        public StatusBarSettings StatusBarSettings { get; set; }
    }
}
