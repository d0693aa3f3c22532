using System;
using System.Drawing;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads
{
    /// <summary>
    /// Renders numeric labels for core line loads.
    /// </summary>
    public sealed class LineLoadCoreLabelsRenderer
    {
        /// <summary>
        /// Tolerance for treating an edge as axis-aligned and a load component as non-zero in 3D;
        /// 2D arrow checks use an exact zero test instead.
        /// </summary>
        private const double Epsilon = 0.0001;
        
        private readonly Font currentFont;
        private readonly EyeshotEditor editor;
        private readonly LineLoadGeometryFactory lineLoadGeometryFactory;
        private readonly Func<double, string> formatValue;
        private readonly Func<double, double, double, string> getDisplayedValue;

        public LineLoadCoreLabelsRenderer(
            EyeshotEditor editor,
            LineLoadGeometryFactory lineLoadGeometryFactory,
            Font font,
            Func<double, string> formatValue,
            Func<double, double, double, string> getDisplayedValue)
        {
            this.editor = editor;
            this.lineLoadGeometryFactory = lineLoadGeometryFactory;
            this.currentFont = font;
            this.formatValue = formatValue;
            this.getDisplayedValue = getDisplayedValue;
            // Line height is the font height plus 20 percent spacing, e.g. a 15 px font gives 18
            // px; halves of it are used as clearance from lines and arrows.
            CurrentFontHeight = font.Height * 1.2;
        }

        public double CurrentFontHeight { get; }

        /// <summary>
        /// An edge can take both branches only when its start and end points coincide within
        /// Epsilon on X and Y; sloped edges get no labels at all.
        /// </summary>
        public void DrawLabels(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData, double offset2D)
        {
            if (sharedRenderData.Is2D)
            {
                if (IsVertical(renderData.StartPoint, renderData.EndPoint))
                {
                    Render2DLabelsVertical(sharedRenderData, renderData, offset2D);
                }

                if (IsHorizontal(renderData.StartPoint, renderData.EndPoint))
                {
                    Render2DLabelsHorizontal(sharedRenderData, renderData, offset2D);
                }
            }
            else
            {
                if (IsVertical(renderData.StartPoint, renderData.EndPoint))
                {
                    Render3DLabelsVertical(sharedRenderData, renderData);
                }

                if (IsHorizontal(renderData.StartPoint, renderData.EndPoint))
                {
                    Render3DLabelsHorizontal(sharedRenderData, renderData);
                }
            }
        }

        private static bool IsVertical(Point3D startPoint, Point3D endPoint) 
            => Math.Abs(startPoint.X - endPoint.X) < Epsilon;

        private static bool IsHorizontal(Point3D startPoint, Point3D endPoint) 
            => Math.Abs(startPoint.Y - endPoint.Y) < Epsilon;

        private void Render3DLabelsVertical(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData)
        {
            var alignment = ContentAlignment.MiddleCenter;
            var rotation = RotateFlipType.Rotate180FlipX;

            double sizeOffset = sharedRenderData.LinearObjectSizeOffset;

            // Wx (X axis) label
            if (Math.Abs(renderData.Wx) > Epsilon)
            {
                string valWx = formatValue(renderData.Wx);
                Point3D midPoint = (renderData.StartPoint + renderData.EndPoint) / 2;
                // Clearance grows with the arrow drawn for Wx: tail scaled by |Wx| /
                // MaxAbsForceValue plus head, times Scale, plus half a line. E.g. tail 10, head 2,
                // ratio 0.5, scale 1 gives 7 + sizeOffset + half a line. MaxAbsForceValue of zero
                // yields an infinite or NaN offset.
                double offsetX = sizeOffset + (lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wx / sharedRenderData.MaxAbsForceValue) + lineLoadGeometryFactory.ArrowHeadLength) * sharedRenderData.Scale + (CurrentFontHeight / 2);

                // Negative so the label sits on the side opposite the positive X direction.
                DrawText(midPoint, alignment, rotation, valWx, sharedRenderData.ForceColor, offsetX: -offsetX);
            }

            // Wy (Y axis) label
            if (Math.Abs(renderData.Wy) > Epsilon)
            {
                // Wy runs along a vertical edge, so no arrow length is added and the label goes
                // past the end point instead.
                double offsetY = sizeOffset + (CurrentFontHeight / 2);

                DrawText(renderData.EndPoint, alignment, rotation, formatValue(renderData.Wy), sharedRenderData.ForceColor, offsetY: offsetY);
            }

            // Wz (Z axis) label
            if (Math.Abs(renderData.Wz) > Epsilon)
            {
                Point3D midPoint = (renderData.StartPoint + renderData.EndPoint) / 2;
                double offsetZ = sizeOffset + (lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wz / sharedRenderData.MaxAbsForceValue) + lineLoadGeometryFactory.ArrowHeadLength) * sharedRenderData.Scale + (CurrentFontHeight / 2);

                DrawText(midPoint, alignment, rotation, formatValue(renderData.Wz), sharedRenderData.ForceColor, offsetZ: offsetZ);
            }
        }

        private void Render3DLabelsHorizontal(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData)
        {
            var alignment = ContentAlignment.MiddleCenter;
            var rotation = RotateFlipType.Rotate180FlipX;

            double sizeOffset = sharedRenderData.LinearObjectSizeOffset;

            // Wx (X axis) label
            if (Math.Abs(renderData.Wx) > Epsilon)
            {
                // Wx runs along a horizontal edge, so it is placed beyond the end point with a
                // full line of clearance instead of arrow length.
                double offsetX = sizeOffset + CurrentFontHeight;

                DrawText(renderData.EndPoint, alignment, rotation, formatValue(renderData.Wx), sharedRenderData.ForceColor, offsetX: offsetX);
            }

            // Wy (Y axis) label
            if (Math.Abs(renderData.Wy) > Epsilon)
            {
                Point3D midPoint = (renderData.StartPoint + renderData.EndPoint) / 2;
                double offsetY = sizeOffset + (lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wy / sharedRenderData.MaxAbsForceValue) + lineLoadGeometryFactory.ArrowHeadLength) * sharedRenderData.Scale + (CurrentFontHeight / 2);

                DrawText(midPoint, alignment, rotation, formatValue(renderData.Wy), sharedRenderData.ForceColor, offsetY: offsetY);
            }

            // Wz (Z axis) label
            if (Math.Abs(renderData.Wz) > Epsilon)
            {
                Point3D midPoint = (renderData.StartPoint + renderData.EndPoint) / 2;
                double offsetZ = sizeOffset + (lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wz / sharedRenderData.MaxAbsForceValue) + lineLoadGeometryFactory.ArrowHeadLength) * sharedRenderData.Scale + (CurrentFontHeight / 2);

                DrawText(midPoint, alignment, rotation, formatValue(renderData.Wz), sharedRenderData.ForceColor, offsetZ: offsetZ);
            }
        }

        /// <summary>
        /// Draws one combined label beside a vertical edge, choosing whichever of two candidate
        /// screen positions lies closer to the edge.
        /// </summary>
        private void Render2DLabelsVertical(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData, double offset2D)
        {
            string label = getDisplayedValue(renderData.Wx, renderData.Wy, renderData.Wz);
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            var alignment = ContentAlignment.MiddleCenter;
            var rotation = RotateFlipType.Rotate90FlipX;

            var loadDirectionMiddlePoint = (renderData.StartPoint + renderData.EndPoint) / 2;

            // get the loadDirectionMiddlePoint in screen coordinates:
            var labelPointScreen = editor.WorldToScreen(loadDirectionMiddlePoint);

            // create 2 point so we know for sure that one will appear left of the line and the second at the right of the line
            var labelPoint1Screen = (Point3D)labelPointScreen.Clone();
            var labelPoint2Screen = (Point3D)labelPointScreen.Clone();
            // Both candidates start on the same side of the edge in screen pixels.
            labelPoint1Screen.X -= sharedRenderData.LinearObjectSizeOffset;
            labelPoint2Screen.X -= sharedRenderData.LinearObjectSizeOffset;

            // if there is Wx component in this edge it means that there is a horizontal arrow, if this arrow is very long it will push the text label to the right
            // so get the distance from the right most horizontal arrow to the load line, subtract that from the label's 2 point X coordinate (to the left) so that the text will appear on the left instead of the right:
            if (Math.Abs(renderData.Wx) > 0)
            {
                // Candidate 2 clears the horizontal Wx arrow by its full scaled length.
                labelPoint2Screen.X -= (lineLoadGeometryFactory.ArrowHeadLength + lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wx / sharedRenderData.MaxAbsForceValue)) * sharedRenderData.Scale;
            }
            else
            {
                // if not move the text label by half a character to the left
                labelPoint2Screen.X -= CurrentFontHeight / 2;
            }

            // text should apear by default to the right
            if (offset2D != 0)
            {
                // if there is an offset, move the text to the left with the same amount offset
                labelPoint1Screen.X -= offset2D;
            }
            else
            {
                // if there is no offset, move the text to the left with half a character
                labelPoint1Screen.X -= CurrentFontHeight / 2;
            }

            // get the simple distance (not 2D or 3D) from the 2 different points to the ScreenPoint
            double distanceScreenToLabelPoint1 = Math.Abs(labelPoint1Screen.X - labelPointScreen.X);
            double distanceScreenToLabelPoint2 = Math.Abs(labelPoint2Screen.X - labelPointScreen.X);

            // test which one if the closest, that one will be where the load label will be drawn in the 2D view
            if (distanceScreenToLabelPoint2 < distanceScreenToLabelPoint1)
            {
                // Screen coordinates are truncated to whole pixels.
                editor.DrawTextExt((int)labelPoint2Screen.X, (int)labelPoint2Screen.Y, label, currentFont, sharedRenderData.ForceColor, Color.Transparent, alignment, rotation, false);
            }
            else
            {
                editor.DrawTextExt((int)labelPoint1Screen.X, (int)labelPoint1Screen.Y, label, currentFont, sharedRenderData.ForceColor, Color.Transparent, alignment, rotation, false);
            }
        }

        /// <summary>
        /// Horizontal counterpart of Render2DLabelsVertical, working on screen Y.
        /// </summary>
        private void Render2DLabelsHorizontal(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData, double offset2D)
        {
            string label = getDisplayedValue(renderData.Wx, renderData.Wy, renderData.Wz);
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            var alignment = ContentAlignment.MiddleCenter;
            var rotation = RotateFlipType.Rotate180FlipX;

            var loadDirectionMiddlePoint = (renderData.StartPoint + renderData.EndPoint) / 2;

            // get the loadDirectionMiddlePoint in screen coordinates:
            var labelPointScreen = editor.WorldToScreen(loadDirectionMiddlePoint);

            // create 2 point so we know for sure that one will appear left of the line and the second at the right of the line
            var labelPoint1Screen = (Point3D)labelPointScreen.Clone();
            var labelPoint2Screen = (Point3D)labelPointScreen.Clone();
            labelPoint1Screen.Y += sharedRenderData.LinearObjectSizeOffset;
            labelPoint2Screen.Y += sharedRenderData.LinearObjectSizeOffset;

            // if there is Wy component in this edge it means that there is a vertical arrow, if this arrow is very long it will push the text label up
            // so get the distance from the top most vertical arrow to the load line, add that to the label's 2 point Y coordinate (to the top) so that the text will appear on the top instead of the bottom:
            if (Math.Abs(renderData.Wy) > 0)
            {
                // Unlike the vertical case, |Wy| is divided after taking the absolute value; the
                // result is the same arrow length.
                labelPoint2Screen.Y += (lineLoadGeometryFactory.ArrowHeadLength + lineLoadGeometryFactory.ArrowTailLength * Math.Abs(renderData.Wy) / sharedRenderData.MaxAbsForceValue) * sharedRenderData.Scale;
            }

            // plus a character height
            labelPoint2Screen.Y += CurrentFontHeight / 2;

            // text should apear by default to the bottom
            if (offset2D != 0)
            {
                // if there is an offset, move the text to the little more at the bottom
                labelPoint1Screen.Y += offset2D;
            }
            else
            {
                // if there is no offset, move the text to the bottom with half a character
                labelPoint1Screen.Y += CurrentFontHeight / 2;
            }

            // get the simple distance (not 2D or 3D) from the 2 different points to the ScreenPoint
            double distanceScreenToLabelPoint1 = Math.Abs(labelPoint1Screen.Y - labelPointScreen.Y);
            double distanceScreenToLabelPoint2 = Math.Abs(labelPoint2Screen.Y - labelPointScreen.Y);

            // test which one if the closest, that one will be where the load label will be drawn in the 2D view
            if (distanceScreenToLabelPoint2 < distanceScreenToLabelPoint1)
            {
                editor.DrawTextExt((int)labelPoint2Screen.X, (int)labelPoint2Screen.Y, label, currentFont, sharedRenderData.ForceColor, Color.Transparent, alignment, rotation, false);
            }
            else
            {
                editor.DrawTextExt((int)labelPoint1Screen.X, (int)labelPoint1Screen.Y, label, currentFont, sharedRenderData.ForceColor, Color.Transparent, alignment, rotation, false);
            }
        }

        /// <summary>
        /// Offsets are in screen pixels; they are converted to world units at the anchor point, so
        /// the gap looks the same at any zoom.
        /// </summary>
        private void DrawText(Point3D position, ContentAlignment alignment, RotateFlipType rotation, string text, Color color, double offsetX = 0, double offsetY = 0, double offsetZ = 0)
        {
            // Blank text is skipped, so formatters may return empty or whitespace to suppress a
            // label.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            double preciseScreenToWorld = editor.ComputePreciseScreenToWorld(position);

            // Works on a copy so the caller's point is never moved.
            var labelPoint = (Point3D)position.Clone();
            labelPoint.X += offsetX * preciseScreenToWorld;
            labelPoint.Y += offsetY * preciseScreenToWorld;
            labelPoint.Z += offsetZ * preciseScreenToWorld;

            var screenPoint = editor.WorldToScreen(labelPoint);

            int x = (int)screenPoint.X;
            int y = (int)screenPoint.Y;

            editor.DrawTextExt(x, y, text, currentFont, color, Color.Transparent, alignment, rotation);
        }
    }

    /// <summary>
    /// Input data for label rendering.
    /// </summary>
    public sealed class LineLoadRenderData
    {
        public Point3D StartPoint { get; set; }
        public Point3D EndPoint { get; set; }
        public double Wx { get; set; }
        public double Wy { get; set; }
        public double Wz { get; set; }
    }

    /// <summary>
    /// Shared rendering context data.
    /// </summary>
    public sealed class LineLoadSharedRenderData
    {
        public double Scale { get; set; }
        public double LinearObjectSizeOffset { get; set; }
        public bool Is2D { get; set; }
        public double MaxAbsForceValue { get; set; }
        public Color ForceColor { get; set; }
        /// <summary>
        /// VisualOrder is not read by this renderer.
        /// </summary>
        public double VisualOrder { get; set; }
    }
}
