/*
 * Places a block of text lines for an area load on screen. DrawLabels asks GetTextPosition for a
 * world anchor and an alignment, converts the anchor to screen space and applies the optional
 * vertical offset. It then draws each line with DrawLabel, stepping one font height per line from
 * that single screen point. The anchor is the shape's centroid when it is known and lies inside
 * the shape; otherwise it is a corner vertex of the polygon, drawn with bottom-left alignment.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    /// <summary>
    /// Renders core linear area load labels.
    /// </summary>
    public sealed class LinearAreaLoadCoreLabelsRenderer
    {
        /// <summary>
        /// Offsets whose magnitude is at or below this value are treated as zero and leave the
        /// screen point unchanged.
        /// </summary>
        private const double Epsilon = 0.0001;
        
        private readonly EyeshotEditor editor;
        private readonly Color labelColor;

        public LinearAreaLoadCoreLabelsRenderer(EyeshotEditor editor, Font font, Color labelColor)
        {
            this.editor = editor;
            this.CurrentFont = font;
            this.labelColor = labelColor;
        }

        public Font CurrentFont { get; }

        public void DrawLabels(CentroidInfo centroid, IEnumerable<Point> polygonPoints, BoundingBoxData plateBoundingBox, string[] linesToDisplay, double labelOffsetY)
        {
            var (textPosition, alignment) = GetTextPosition(centroid, polygonPoints);
            
            // Convert world position to screen coordinates
            Point3D screenPoint = editor.WorldToScreen(textPosition);
            
            // Apply offset adjustments for proper text positioning
            if (System.Math.Abs(labelOffsetY) > Epsilon)
            {
                screenPoint.Y -= labelOffsetY;
            }
            
            // Draw each line of text
            foreach (var line in linesToDisplay)
            {
                DrawLabel(line, screenPoint, CurrentFont, alignment);
                screenPoint.Y -= CurrentFont.Height; // Move to next line (upwards since text is rotated 180)
            }
        }
        
        private void DrawLabel(string label, Point2D location, Font font, ContentAlignment alignment)
        {
            editor.DrawTextExt((int)location.X, (int)location.Y, label, font, labelColor, Color.Transparent, alignment, RotateFlipType.Rotate180FlipX, false);
        }

        private (Point3D textPosition, ContentAlignment alignment) GetTextPosition(CentroidInfo centroid, IEnumerable<Point> polygonPoints)
        {
            var alignment = ContentAlignment.MiddleCenter;
            var worldPosition = default(Point);

            // A centroid that is missing or lies outside the shape is rejected, and the fallback
            // vertex below is used instead.
            if (centroid?.Centroid != null && centroid.IsCentroidInsideShape)
            {
                worldPosition = centroid.Centroid.Value;
            }
            else
            {
                var points = new List<Point>();
                // When the centroid is not used, polygonPoints must not be null, because
                // List.AddRange throws on null.
                points.AddRange(polygonPoints);

                if (points.Any())
                {
                    // Picks the vertex with the smallest X and breaks ties by the smallest Y; for
                    // (2,5), (1,7), (1,3) this gives (1,3).
                    worldPosition = points.OrderBy(p => p.X).ThenBy(p => p.Y).First();
                }

                alignment = ContentAlignment.BottomLeft;
            }

            return (Converter.ConvertD3D(worldPosition), alignment);
        }
    }
}
