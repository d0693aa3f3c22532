/*
 * Holds the six colors for positive, negative and shear diagram fills and outlines, stored by
 * data-contract serialization in a fixed member order. Defaults come from Init, which runs from
 * the parameterless constructor and again before deserialization, so members missing from stored
 * data keep their default color.
 */
using System.Runtime.Serialization;
using System.Windows.Media;
using Newtonsoft.Json;

namespace MeldaZa.Products.Wall.Services.Settings
{
    [DataContract(Name = "DiagramsColorsSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class DiagramsColorsSettings
    {
        public DiagramsColorsSettings()
        {
            Init();
        }

        /// <summary>
        /// Copies every color from other without running Init; a null argument throws.
        /// </summary>
        public DiagramsColorsSettings(DiagramsColorsSettings other)
        {
            NegativeDiagramsBoundariesColor = other.NegativeDiagramsBoundariesColor;
            NegativeDiagramsFillColor = other.NegativeDiagramsFillColor;
            PositiveDiagramsBoundariesColor = other.PositiveDiagramsBoundariesColor;
            PositiveDiagramsFillColor = other.PositiveDiagramsFillColor;
            ShearDiagramBoundaries = other.ShearDiagramBoundaries;
            ShearDiagramFill = other.ShearDiagramFill;
        }

        public static DiagramsColorsSettings Default
        {
            // A new instance on every call, so changing it can't alter another caller's defaults.
            get { return new DiagramsColorsSettings(); }
        }

        [DataMember(Order = 0)]
        public System.Windows.Media.Color PositiveDiagramsFillColor { get; set; }

        [DataMember(Order = 10)]
        public System.Windows.Media.Color NegativeDiagramsFillColor { get; set; }

        [DataMember(Order = 20)]
        public System.Windows.Media.Color PositiveDiagramsBoundariesColor { get; set; }

        [DataMember(Order = 30)]
        public System.Windows.Media.Color NegativeDiagramsBoundariesColor { get; set; }

        [DataMember(Order = 40)]
        public System.Windows.Media.Color ShearDiagramFill { get; set; }

        [DataMember(Order = 50)]
        public System.Windows.Media.Color ShearDiagramBoundaries { get; set; }

        /// <summary>
        /// Data-contract deserialization skips constructors, so the defaults must be set here for
        /// absent members to get them.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            Init();
        }

        private void Init()
        {
            // The first argument is alpha: fills use less than 255 and are partly transparent,
            // while boundaries use 255 and are opaque.
            PositiveDiagramsFillColor = System.Windows.Media.Color.FromArgb(191, 94, 161, 226);
            NegativeDiagramsFillColor = System.Windows.Media.Color.FromArgb(191, 219, 79, 88);
            PositiveDiagramsBoundariesColor = System.Windows.Media.Color.FromArgb(255, 0, 93, 255);
            NegativeDiagramsBoundariesColor = System.Windows.Media.Color.FromArgb(255, 255, 0, 0);
            ShearDiagramFill = System.Windows.Media.Color.FromArgb(128, 154, 166, 176);
            ShearDiagramBoundaries = System.Windows.Media.Color.FromArgb(255, 97, 110, 120);
        }
    }
}
