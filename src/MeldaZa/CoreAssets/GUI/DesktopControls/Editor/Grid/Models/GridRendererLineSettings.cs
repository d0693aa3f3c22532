/*
 * Holds the colours, line type, thickness, stipple value and text-size unit used to draw the grid,
 * and can produce a copy.
 */
using System.Drawing;
using System.Windows.Media;
using MeldaZa.CoreAssets.Units;
using WpfColor = System.Windows.Media.Color;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererLineSettings
    {
        public WpfColor GridLinesColor { get; set; }
        public GridRendererLineType LineType { get; set; }
        public GridRendererLineThickness LineThickness { get; set; }
        public WpfColor DimensionsLabelColor { get; set; }
        public WpfColor LabelColor { get; set; }
        public LengthUnit LastTextSizeUnit { get; set; }
        public WpfColor DrawingGridColor { get; set; }
        public WpfColor MinorDrawingGridColor { get; set; }
        public WpfColor SnapPointsColor { get; set; }
        public ushort EffectiveLineStipple { get; set; }
        public float LineThicknessValue { get; set; }

        /// <summary>
        /// Copies each property one at a time. A property added to the class must also be listed
        /// here, or copies will carry that property's default value.
        /// </summary>
        public GridRendererLineSettings Clone()
        {
            return new GridRendererLineSettings
            {
                GridLinesColor = GridLinesColor,
                LineType = LineType,
                LineThickness = LineThickness,
                DimensionsLabelColor = DimensionsLabelColor,
                LabelColor = LabelColor,
                LastTextSizeUnit = LastTextSizeUnit,
                DrawingGridColor = DrawingGridColor,
                MinorDrawingGridColor = MinorDrawingGridColor,
                SnapPointsColor = SnapPointsColor,
                EffectiveLineStipple = EffectiveLineStipple,
                LineThicknessValue = LineThicknessValue
            };
        }
    }
}
