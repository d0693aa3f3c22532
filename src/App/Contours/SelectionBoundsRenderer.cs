/*
 * When something is selected, labels the height and width of the selection's bounding box, each in
 * the project's dimension units followed by the unit symbol. RenderOverlay prepares the font and
 * measures both sizes from the box corners. It places each text beside the right or bottom edge
 * and draws it between a pushed and popped blend state set to normal blending. A size whose
 * formatted value reads as zero gets no label.
 */
using CustomEntities;
using devDept.Geometry;
using devDept.Graphics;
using EditorSupport;
using Palettes;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.Products.Wall.Viewports.Rendering;
using System.Drawing;

namespace App.Contours
{
    internal sealed class SelectionBoundsRenderer : BaseCoreRenderer
    {
        #region Public Virtual

        private readonly SelectionDimensionRenderer.RenderStyle _renderStyle = new SelectionDimensionRenderer.RenderStyle();
        private Font _font;
        public override void RenderOverlay()
        {
           
            if (SelectionDimensionRenderer.HasSelection(EditorContext.Selection))
            {
                PrepareFont();
                var boundingBox = SelectionDimensionRenderer.GetSelectionBox(EditorContext.Selection);
                Context.PushBlendState();
                Context.SetState(blendStateType.NormalBlending);

                var height = Converter.ConvertD3D(boundingBox.BottomRight, 0d).DistanceTo(Converter.ConvertD3D(boundingBox.TopRight, 0d));
                if (IsDimensionVisible(Project, height))
                {
                    Point3D rightSideTextPlacement = Converter.ConvertD3D(boundingBox.RightEdge.GetIntersectionPoint(), 0d) + GetSideTextRelativePosition(false);
                    RenderSideText(rightSideTextPlacement, ContentAlignment.MiddleLeft, GetLabelText(Project, height));
                }
                var width = Converter.ConvertD3D(boundingBox.BottomLeft, 0d).DistanceTo(Converter.ConvertD3D(boundingBox.BottomRight, 0d));
                if (IsDimensionVisible(Project, width))
                {
                    Point3D bottomSideTextPlacement = Converter.ConvertD3D(boundingBox.BottomEdge.GetIntersectionPoint(), 0d) + GetSideTextRelativePosition(true);
                    RenderSideText(bottomSideTextPlacement, ContentAlignment.TopCenter, GetLabelText(Project, width));
                }
                Context.PopBlendState();

            }
        }

        /// <summary>
        /// Formats the value with the project's dimension formatter and parses it back in the
        /// current culture. The label is hidden only when that parse succeeds with 0 or less, so a
        /// tiny size that formats to a zero string is dropped, while text that does not parse is
        /// still shown.
        /// </summary>
        public static bool IsDimensionVisible(IWallProjectContext anApplicationDefinition, double aValue)
        {
            var formatter = anApplicationDefinition.Model.Units.Metadata.DimensionStructureFormatter;
            var formattedValue = formatter.CreateDisplayValue(aValue);
            return double.TryParse(formattedValue, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.CurrentCulture, out var zeroValue) == false ||
                zeroValue > 0.0;
        }
        private static string GetLabelText(IWallProjectContext anApplicationDefinition, double aValue)
        {
            var formatter = anApplicationDefinition.Model.Units.Metadata.DimensionStructureFormatter;
            var symbol = anApplicationDefinition.Model.Units.Metadata.DimensionStructureSymbol.Symbol;
            // Trailing zeros are trimmed before a space and the unit symbol are appended.
            string formattedValue = LoadRenderExtensions.TrimTrailingZeros(formatter.CreateDisplayValue(aValue));
            return formattedValue + " " + symbol;
        }
        private void PrepareFont()
        {
            // A missing editor counts as hardware accelerated, so only an editor reporting false
            // gets the label font.
            var fontName = Editor?.IsHardwareAccelerated ?? true ? DrawingConstants.DefaultDisplayFontName : DrawingConstants.LabelFontName;
            _font = FontsCache.GetOrCreate(fontName,
                (float)EditorContext.Settings.GeneralSettings.LabelsSize);
        }

        /// <summary>
        /// Offset from the edge point to the text: the selection offset plus twice a text size,
        /// times 1.2, along -Y for the bottom label and +X for the side label. With a text size of
        /// 10, that adds 24.
        /// </summary>
        private Point3D GetSideTextRelativePosition(bool isBottom)
        {
            var double1 = GetTextSize(0.045);
            Point3D point3D = SelectionDimensionRenderer.ComputeOffset(EditorContext.Selection, EditorContext, isBottom);
            double num1 = 2.0 * double1;
            Point3D p2 = isBottom ? new Point3D(0.0, -num1) : new Point3D(num1, 0.0);
            return point3D + p2 * 1.2;
        }

        private void RenderSideText(Point3D textPoint, ContentAlignment alignment, string text)
        {
            // The projected position is cut to whole pixels, and the text is drawn with the
            // style's colour on a transparent background.
            Point3D screenPos = Editor.WorldToScreen(textPoint);

            int left = (int)screenPos.X;
            int top = (int)screenPos.Y;
            Editor.DrawTextExt(left, top, text, _font, _renderStyle.Color,
                Color.Transparent, alignment, RotateFlipType.Rotate180FlipX, false);
        }

        #endregion
    }
}
