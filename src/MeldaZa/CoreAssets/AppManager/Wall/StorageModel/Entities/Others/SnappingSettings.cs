/*
 * Holds the snapping options, two snap spacings and nine switches, as a data contract with a copy
 * constructor. A new instance has zero spacings and every switch off, while deserialization turns
 * smart guides on unless the stream says otherwise.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Name = "SnappingSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class SnappingSettings
    {
        public SnappingSettings()
        {
        }

        public SnappingSettings(SnappingSettings other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Assigns all eleven values; a setting added to the class has to be added here as
            // well, or copies fall back to that setting's default.
            SnapSpacingX = other.SnapSpacingX;
            SnapSpacingY = other.SnapSpacingY;
            EqualXAndYSpacing = other.EqualXAndYSpacing;
            SnapStructuralGrid = other.SnapStructuralGrid;
            SnapDrawingGrid = other.SnapDrawingGrid;
            SnapObjects = other.SnapObjects;
            SnapObjectsCentroid = other.SnapObjectsCentroid;
            SnapIntersection = other.SnapIntersection;
            SnappingGridEnabled = other.SnappingGridEnabled;
            ObjectSnappingEnabled = other.ObjectSnappingEnabled;
            SnapSmartGuides = other.SnapSmartGuides;
        }

        [DataMember(Name = "SnapSpacingX", Order = 0)]
        public double SnapSpacingX { get; set; }

        [DataMember(Name = "SnapSpacingY", Order = 10)]
        public double SnapSpacingY { get; set; }

        /// <summary>
        /// Nothing in this class makes SnapSpacingX equal SnapSpacingY when this is true; the two
        /// spacings are stored independently.
        /// </summary>
        [DataMember(Name = "EqualXAndYSpacing", Order = 20)]
        public bool EqualXAndYSpacing { get; set; }

        [DataMember(Name = "SnapStructuralGrid", Order = 30)]
        public bool SnapStructuralGrid { get; set; }

        [DataMember(Name = "SnapDrawingGrid", Order = 40)]
        public bool SnapDrawingGrid { get; set; }

        [DataMember(Name = "SnapObjects", Order = 50)]
        public bool SnapObjects { get; set; }

        [DataMember(Name = "SnapObjectsCentroid", Order = 60)]
        public bool SnapObjectsCentroid { get; set; }

        [DataMember(Name = "SnapIntersection", Order = 70)]
        public bool SnapIntersection { get; set; }

        [DataMember(Name = "SnappingGridEnabled", Order = 80)]
        public bool SnappingGridEnabled { get; set; }

        [DataMember(Name = "ObjectSnappingEnabled", Order = 90)]
        public bool ObjectSnappingEnabled { get; set; }

        [DataMember(Name = "SnapSmartGuides", Order = 100)]
        public bool SnapSmartGuides { get; set; }

        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            SnapSmartGuides = true;
        }
    }
}
