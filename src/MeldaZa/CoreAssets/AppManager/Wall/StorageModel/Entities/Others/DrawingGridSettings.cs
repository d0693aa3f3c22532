/*
 * Holds the drawing grid's X and Y spacing and its two switches as a data contract; a new instance
 * has zero spacing and both switches off.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Name = "DrawingGridSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class DrawingGridSettings
    {
        public DrawingGridSettings()
        {
        }

        public DrawingGridSettings(DrawingGridSettings other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Assigns all four values from the source; they are all doubles and bools, so the copy
            // shares nothing with its source.
            SpacingX = other.SpacingX;
            SpacingY = other.SpacingY;
            GridEnabled = other.GridEnabled;
            EqualXAndYSpacing = other.EqualXAndYSpacing;
        }

        [DataMember(Name = "SpacingX", Order = 0)]
        public double SpacingX { get; set; }

        [DataMember(Name = "SpacingY", Order = 10)]
        public double SpacingY { get; set; }

        [DataMember(Name = "GridEnabled", Order = 20)]
        public bool GridEnabled { get; set; }

        [DataMember(Name = "EqualXAndYSpacing", Order = 30)]
        public bool EqualXAndYSpacing { get; set; }
    }
}
