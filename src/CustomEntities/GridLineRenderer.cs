/*
 * Draws the grid lines under the pointer as a screen-space overlay on the editor.
 * CalculateVisualEnds first reads the grid settings into fields. It then projects every grid
 * segment in the editor context to screen coordinates and caches the pair of points for each grid
 * line model. RenderOverlay later looks the hovered lines up in that cache and draws them thicker.
 * RenderOverlay therefore relies on CalculateVisualEnds having run first, both for the cached
 * points and for the thickness and color that SetMode reads. ConvertSegmentToScreen applies the
 * same projection to a single segment without touching the cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace CustomEntities
{
    /// <summary>
    /// Renders the hovered grid lines over the viewport.
    /// </summary>
    internal sealed class GridLineRenderer : BaseCoreRenderer
    {
        /// <summary>
        /// A list of the visual ends of the grid lines.
        /// </summary>
        private readonly Dictionary<GridLineModel, Tuple<Point3D, Point3D>> visualEnds =
            new Dictionary<GridLineModel, Tuple<Point3D, Point3D>>();

        /// <summary>
        /// Set by CreateVisualEnds; these are the base color and thickness that SetMode scales for
        /// each line style.
        /// </summary>
        private Color gridColor;
        private GridLineSettings gridSettings;
        private float gridThickness;

        /// <summary>
        /// Gets the visual ends.
        /// </summary>
        /// <value>The visual ends.</value>
        public Dictionary<GridLineModel, Tuple<Point3D, Point3D>> VisualEnds => visualEnds;
        /// <summary>
        /// Calculates the screen end points of the grid lines.
        /// </summary>
        public void CalculateVisualEnds()
        {
            Context.EnableXOR(true);
            CreateVisualEnds();
            // Cleared before refilling, so grid lines no longer in EditorContext.GridSegments drop
            // out instead of keeping stale screen points.
            VisualEnds.Clear();
            foreach (var gridLine in EditorContext.GridSegments)
            {
                var gridSegment = gridLine.Value;
                // Only X and Y are used and Z is forced to zero, so a start of (3, 4) is projected
                // as the world point (3, 4, 0); the result fits only the view at the time of this
                // call.
                var eyeshotStart = Editor.WorldToScreen(new Point3D(gridSegment.StartPoint.X, gridSegment.StartPoint.Y, 0));
                var eyeshotEnd = Editor.WorldToScreen(new Point3D(gridSegment.EndPoint.X, gridSegment.EndPoint.Y, 0));
                VisualEnds[gridLine.Key] = new Tuple<Point3D, Point3D>(eyeshotStart, eyeshotEnd);
            }

            Context.EnableXOR(false);
        }

        /// <summary>
        /// Renders this instance.
        /// </summary>
        public override void RenderOverlay()
        {
            // Returns when nothing is hovered and the grid selection is empty, or when no screen
            // ends are cached. If only the selection is non-empty, the blend state is still
            // pushed, but RenderHoveredGridLines draws nothing.
            if ((!EditorContext.Selection.Grid.Hovered.Any() && !EditorContext.Selection.Grid.Any) ||
                !VisualEnds.Any())
                return;
            // The push and pop pair restores the caller's blend state once the overlay is drawn.
            Context.PushBlendState();
            Context.SetState(blendStateType.BlendFunc);
            RenderHoveredGridLines();
            Context.PopBlendState();
        }

        /// <summary>
        /// Gets the screen end points of a segment.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns>The screen end points of the segment.</returns>
        public Tuple<Point3D, Point3D> ConvertSegmentToScreen(SegmentData segment)
        {
            if (segment == null)
                throw new ArgumentNullException(nameof(segment));
            // Uses the same projection as CalculateVisualEnds, with Z forced to zero, but returns
            // the pair instead of caching it.
            var eyeshotStart = Editor.WorldToScreen(new Point3D(segment.StartPoint.X, segment.StartPoint.Y, 0));
            var eyeshotEnd = Editor.WorldToScreen(new Point3D(segment.EndPoint.X, segment.EndPoint.Y, 0));
            return new Tuple<Point3D, Point3D>(eyeshotStart, eyeshotEnd);
        }

        private void CreateVisualEnds()
        {
            gridSettings = EditorContext.Settings.GridSettings;
            gridThickness = gridSettings.GetGridLineThickness();
            gridColor = gridSettings.GridLinesColor.Convert();
        }

        private void RenderHoveredGridLines()
        {
            if (EditorContext.Selection.Grid.Hovered.Any())
            {
                SetMode(LineStyle.Hovered);
                // Hovered lines with no cached entry, such as lines added after the last
                // CalculateVisualEnds, are skipped instead of throwing.
                foreach (var hoveredLine in EditorContext.Selection.Grid.Hovered)
                    if (VisualEnds.TryGetValue(hoveredLine, out var points))
                        Context.DrawLine(points.Item1, points.Item2);
            }
        }

        /// <summary>
        /// Applies line width, wireframe color and blend function for one style. With a grid
        /// thickness of 2, Hovered draws at 3 and Selected at 3.6, while Normal and Emphasized keep
        /// 2 and the settings color.
        /// </summary>
        private void SetMode(LineStyle mode)
        {
            float thickness;
            Color color;
            switch (mode)
            {
                case LineStyle.Normal:
                    thickness = gridThickness;
                    color = gridColor;
                    break;
                case LineStyle.Hovered:
                    thickness = gridThickness * 1.5f;
                    color = DrawingConstants.ForceColor;
                    break;
                case LineStyle.Selected:
                    thickness = gridThickness * 1.8f;
                    color = DrawingConstants.HoverColor;
                    break;
                case LineStyle.Emphasized:
                    thickness = gridThickness;
                    color = gridColor;
                    break;
                default:
                    // Any value outside the four enum members throws.
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            Context.SetLineSizeExt(thickness);
            Context.SetColorWireframe(color, false);
            Context.SetState(blendStateType.BlendFunc);
        }

        /// <summary>
        /// The line style to be set to the render context.
        /// </summary>
        private enum LineStyle
        {
            Normal,
            Hovered,
            Selected,
            Emphasized
        }
    }
}
