/*
 * Holds grid display settings as a data contract and converts them into renderer line settings.
 * Init supplies the defaults and runs both in the constructor and before deserialization, because
 * the data contract serializer does not call constructors, so members missing from stored data
 * keep their defaults. ConvertToGridRendererLineSettings copies most values as they are and
 * derives three: the renderer enums, the stipple mask and the pixel thickness. Default and Clone
 * each build a new instance.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;
using MeldaZa.CoreAssets.Units;
using LineThickness = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.GridLineThickness;

namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
    [DataContract(Namespace = "http://schemas.example/schemas/xml/spl/Wall_10_0_0/", Name = "GridLineSettings")]
    public sealed class GridLineSettings
    {

        public GridLineSettings()
        {
            this.Init();
        }

        /// <summary>
        /// Returns a fresh instance on each read, so edits to it do not change later defaults.
        /// </summary>
        public static GridLineSettings Default
        {
            get { return new GridLineSettings(); }
        }

        [DataMember(Order = 0)]
        public Color GridLinesColor { get; set; }

        [DataMember(Order = 10)]
        public GridLineType LineType { get; set; }

        [DataMember(Order = 20)]
        public LineThickness LineThickness { get; set; }

        [DataMember(Order = 30)]
        public Color DimensionsLabelColor { get; set; }

        [DataMember(Order = 60)]
        public Color LabelColor { get; set; }

        /// <summary>
        /// The obsolete private members keep their data member Order slots, so they are still read
        /// and written with stored data. Init does not set them and Clone does not copy them, so a
        /// clone holds their type defaults.
        /// </summary>
        [DataMember(Order = 80)]
        [Obsolete]
        VerticalLocation LabelVerticalLocation { get; set; }

        [DataMember(Order = 90)]
        [Obsolete]
        HorizontalLocation LabelHorizontalLocation { get; set; }

        [DataMember(Order = 130)]
        public LengthUnit LastTextSizeUnit { get; set; }

        [DataMember(Order = 160)]
        [Obsolete("No longer in use. Use ModelInfo.EdgeExtensionVertical.")]
        double EdgeExtension { get; set; }

        [DataMember(Order = 170)]
        public Color DrawingGridColor { get; set; }

        [DataMember(Order = 180)]
        public Color MinorDrawingGridColor { get; set; }

        [DataMember(Order = 190)]
        public Color SnapPointsColor { get; set; }

        /// <summary>
        /// Computes the line stipple depending on the <see cref="LineType"/> setting.
        /// </summary>
        /// <returns>Line stipple.</returns>
        [CLSCompliant(false)]
        public ushort GetEffectiveLineStipple()
        {
            // Undefined LineType values throw here instead of falling back, unlike in
            // GetGridRendererLineType. As a result, ConvertToGridRendererLineSettings also throws
            // for them.
            switch (LineType)
            {
                case GridLineType.Solid:
                    return 0;
                case GridLineType.Dashed:
                    return 0x1FE3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Converts current settings to <see cref="GridRendererLineSettings"/> line settings.
        /// </summary>
        /// <returns>Grid renderer line settings.</returns>
        public GridRendererLineSettings ConvertToGridRendererLineSettings()
        {
            // Maps LineThickness and LineType to the renderer's own enums, computes
            // LineThicknessValue and EffectiveLineStipple, and copies the rest. Example: the
            // defaults give Thin, Dashed, 1 pixel and the dashed mask.
            var renderer = new GridRendererLineSettings
            {
                DimensionsLabelColor = this.DimensionsLabelColor,
                DrawingGridColor = this.DrawingGridColor,
                GridLinesColor = this.GridLinesColor,
                LabelColor = this.LabelColor,
                LastTextSizeUnit = this.LastTextSizeUnit,
                LineThickness = this.GetGridRendererLineThickness(),
                LineType = this.GetGridRendererLineType(),
                MinorDrawingGridColor = this.MinorDrawingGridColor,
                SnapPointsColor = this.SnapPointsColor,
                EffectiveLineStipple = this.GetEffectiveLineStipple(),
                LineThicknessValue = this.GetGridLineThickness()
            };
            return renderer;
        }
        /// <summary>
        /// Creates a copy of the current instance.
        /// </summary>
        public GridLineSettings Clone()
        {
            // Copies the nine public settings over the defaults that Init already set in the new
            // instance.
            var clone = new GridLineSettings
            {
                DimensionsLabelColor = this.DimensionsLabelColor,
                GridLinesColor = this.GridLinesColor,
                LabelColor = this.LabelColor,
                LastTextSizeUnit = this.LastTextSizeUnit,
                LineThickness = this.LineThickness,
                LineType = this.LineType,
                DrawingGridColor = this.DrawingGridColor,
                MinorDrawingGridColor = this.MinorDrawingGridColor,
                SnapPointsColor = this.SnapPointsColor
            };
            return clone;
        }

        /// <summary>
        /// Gets the absolute thickness of the GridLine.
        /// </summary>
        /// <returns>Grid line thickness in pixels</returns>
        public float GetGridLineThickness()
        {
            // Maps Thin, Normal and Thick to 1, 2 and 3 pixels. Any other value throws
            // ArgumentOutOfRangeException.
            switch (LineThickness)
            {
                case LineThickness.Thin:
                    return 1;
                case LineThickness.Normal:
                    return 2;
                case LineThickness.Thick:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The serializer creates the object without running the constructor, so this hook resets
        /// every default first. Members present in the stream then overwrite them.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            Init();
        }

        /// <summary>
        /// Defaults are dashed thin lines, foot as the text size unit, and black dimension labels
        /// and snap points. All colors are opaque, with alpha 255.
        /// </summary>
        void Init()
        {
            this.DimensionsLabelColor = Colors.Black;
            this.GridLinesColor = Color.FromArgb(255, 64, 64, 64);
            this.LabelColor = Color.FromArgb(255, 192, 0, 0);
            this.LineThickness = LineThickness.Thin;
            this.LineType = GridLineType.Dashed;
            this.LastTextSizeUnit = LengthUnit.Foot;
            this.DrawingGridColor = Color.FromArgb(255, 141, 179, 227);
            this.MinorDrawingGridColor = Color.FromArgb(255, 220, 230, 242);
            this.SnapPointsColor = Colors.Black;
        }

        /// <summary>
        /// Undefined values fall back to Thin here, and to Dashed in GetGridRendererLineType,
        /// instead of throwing.
        /// </summary>
        GridRendererLineThickness GetGridRendererLineThickness()
        {
            switch (this.LineThickness)
            {
                case LineThickness.Thin:      return GridRendererLineThickness.Thin;
                case LineThickness.Normal:    return GridRendererLineThickness.Normal;
                case LineThickness.Thick:     return GridRendererLineThickness.Thick;
                default:                      return GridRendererLineThickness.Thin;
            }
        }

        GridRendererLineType GetGridRendererLineType()
        {
            switch (this.LineType)
            {
                case GridLineType.Solid:      return GridRendererLineType.Solid;
                case GridLineType.Dashed:     return GridRendererLineType.Dashed;
                default:                      return GridRendererLineType.Dashed;
            }
        }
    }
}
