/*
 * Draws the numeric value of each non-zero force and moment component of a point load as text
 * beside its arrow tip. DrawLabels picks an offset for each component along the matching axis. The
 * offset is the arrow length for that value relative to the family maximum, plus the node size
 * offset. DrawText shifts the world point by those pixel offsets, projects it back to screen and
 * draws the text, skipping any label whose texture the editor cache does not return. The default
 * formatters print four fixed decimals in the invariant culture, for example 12.5 becomes
 * "12.5000".
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using devDept.Eyeshot;
    using devDept.Geometry;
    using devDept.Graphics;

    /// <summary>
    /// Draws the point load values as textual labels close to the arrowheads.
    /// </summary>
    public sealed class PointLoadCoreLabelsRenderer
    {
        /// <summary>
        /// Pixel margin added both to the close-label distance and to every estimated arrow length.
        /// </summary>
        private const int Margin = 5;

        private readonly EyeshotEditor editor;
        private readonly PointLoadGeometryFactory pointLoadGeometryFactory;
        private readonly int closeLabelDistance;
        private readonly Font font;
        /// <summary>
        /// These defaults stay in place unless the constructor receives non-null delegates.
        /// </summary>
        private readonly Func<double, string> formatForce = value => value.ToString("F4", CultureInfo.InvariantCulture);
        private readonly Func<double, string> formatMoment = value => value.ToString("F4", CultureInfo.InvariantCulture);

        /// <summary>
        /// Initializes a new instance of the <see cref="PointLoadCoreLabelsRenderer"/> class.
        /// </summary>
        /// <param name="editor">Editor that owns the draw context.</param>
        /// <param name="pointLoadGeometryFactory">Geometry helper used to estimate arrow lengths.</param>
        /// <param name="font">Core font used to display load text.</param>
        /// <param name="formatForce">Optional formatter for force values.</param>
        /// <param name="formatMoment">Optional formatter for moment values.</param>
        public PointLoadCoreLabelsRenderer(
            EyeshotEditor editor,
            PointLoadGeometryFactory pointLoadGeometryFactory,
            Font font,
            Func<double, string> formatForce = null,
            Func<double, string> formatMoment = null)
        {
            this.editor = editor;
            this.pointLoadGeometryFactory = pointLoadGeometryFactory;
            // For example, an ArrowSide of 10 gives 15. Only the 2D Pz and Mz labels use this
            // fixed distance in place of an arrow length.
            this.closeLabelDistance = pointLoadGeometryFactory.ArrowGeometry.ArrowSide + Margin;
            this.font = font;

            if (formatForce != null)
            {
                this.formatForce = formatForce;
            }

            if (formatMoment != null)
            {
                this.formatMoment = formatMoment;
            }
        }

        /// <summary>
        /// Draws the point load labels.
        /// </summary>
        /// <param name="sharedRenderData">Render data shared by one load family.</param>
        /// <param name="renderData">Load values at the insertion point.</param>
        public void DrawLabels(PointLoadSharedRenderData sharedRenderData, PointLoadRenderData renderData)
        {
            // Factor that turns pixel offsets into world units, computed once at the insertion
            // point and shared by every label of this load.
            double screenToWorld = editor.ComputePreciseScreenToWorld(renderData.Position);
            // Truncated to int, so a distance of 15 at scale 1.5 gives 22.
            int offsetX = (int)(closeLabelDistance * sharedRenderData.Scale);
            int offsetY = (int)(closeLabelDistance * sharedRenderData.Scale);

            // Forces labels.
            if (Math.Abs(renderData.Px) > 0)
            {
                // The ratio to MaxAbsForceValue sets the arrow length, so Px 5 with a maximum of
                // 10 gives factor 0.5. Components equal to zero fail the > 0 test and get no
                // label.
                int forceArrowOffset = (int)(this.GetForceArrowLength(Math.Abs(renderData.Px / sharedRenderData.MaxAbsForceValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);

                // The Px offset goes only into X. With both include flags false, the position is
                // not widened by half the texture size.
                this.DrawText(renderData.Position, sharedRenderData.ForceColor, screenToWorld, ContentAlignment.MiddleLeft, RotateFlipType.Rotate180FlipX, this.formatForce(renderData.Px), forceArrowOffset, 0, 0, false, false);
            }

            if (Math.Abs(renderData.Py) > 0)
            {
                int forceArrowOffset = (int)(this.GetForceArrowLength(Math.Abs(renderData.Py / sharedRenderData.MaxAbsForceValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);

                this.DrawText(renderData.Position, sharedRenderData.ForceColor, screenToWorld, ContentAlignment.BottomRight, RotateFlipType.Rotate180FlipX, this.formatForce(renderData.Py), 0, forceArrowOffset, 0, false, false);
            }

            if (Math.Abs(renderData.Pz) > 0)
            {
                // In 2D the Pz label is not placed along Z by arrow length but at the fixed close
                // distance in both X and Y.
                if (sharedRenderData.Is2D)
                {
                    this.DrawText(renderData.Position, sharedRenderData.ForceColor, screenToWorld, ContentAlignment.BottomLeft, RotateFlipType.Rotate180FlipX, this.formatForce(renderData.Pz), offsetX, offsetY, 0, false, false);
                }
                else
                {
                    int forceArrowOffset = (int)(this.GetForceArrowLength(Math.Abs(renderData.Pz / sharedRenderData.MaxAbsForceValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);
                    this.DrawText(renderData.Position, sharedRenderData.ForceColor, screenToWorld, ContentAlignment.MiddleLeft, RotateFlipType.Rotate180FlipX, this.formatForce(renderData.Pz), 0, 0, forceArrowOffset, false, false);
                }
            }

            // Moment labels.
            if (Math.Abs(renderData.Mx) > 0)
            {
                // Moment lengths are scaled by MaxAbsMomentValue. The negative offset puts the Mx
                // label on the opposite side of the node from the Px label.
                int momentArrowOffset = (int)(this.GetMomentArrowLength(Math.Abs(renderData.Mx / sharedRenderData.MaxAbsMomentValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);

                this.DrawText(renderData.Position, sharedRenderData.MomentColor, screenToWorld, ContentAlignment.TopRight, RotateFlipType.Rotate180FlipX, this.formatMoment(renderData.Mx), -momentArrowOffset, 0, 0, false, false);
            }

            if (Math.Abs(renderData.My) > 0)
            {
                int momentArrowOffset = (int)(this.GetMomentArrowLength(Math.Abs(renderData.My / sharedRenderData.MaxAbsMomentValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);
                this.DrawText(renderData.Position, sharedRenderData.MomentColor, screenToWorld, ContentAlignment.TopLeft, RotateFlipType.Rotate180FlipX, this.formatMoment(renderData.My), 0, -momentArrowOffset, 0, false, false);
            }

            if (Math.Abs(renderData.Mz) > 0)
            {
                if (sharedRenderData.Is2D)
                {
                    // With offsets of 15, the 2D Mz label lands at (30, -15), apart from the 2D Pz
                    // label at (15, 15).
                    this.DrawText(renderData.Position, sharedRenderData.MomentColor, screenToWorld, ContentAlignment.TopLeft, RotateFlipType.Rotate180FlipX, this.formatMoment(renderData.Mz), offsetX * 2, -offsetY, 0, false, false);
                }
                else
                {
                    int momentArrowOffset = (int)(this.GetMomentArrowLength(Math.Abs(renderData.Mz / sharedRenderData.MaxAbsMomentValue), sharedRenderData.Scale) + sharedRenderData.NodeSizeOffset);
                    this.DrawText(renderData.Position, sharedRenderData.MomentColor, screenToWorld, ContentAlignment.TopRight, RotateFlipType.Rotate180FlipX, this.formatMoment(renderData.Mz), 0, 0, -momentArrowOffset, false, false);
                }
            }
        }

        /// <summary>
        /// Writes one text label next to a node or point-load arrowhead.
        /// </summary>
        private void DrawText(
            Point3D position,
            Color color,
            double screenToWorld,
            ContentAlignment alignment,
            RotateFlipType rotation,
            string text,
            int offsetX = 0,
            int offsetY = 0,
            int offsetZ = 0,
            bool includeLabelWidth = true,
            bool includeLabelHeight = true)
        {
            // The cached texture is used here only for its size; the text itself is drawn by
            // DrawTextExt.
            TextureBase loadTexture = this.editor.TextTextureCache.GetOrCreate(this.editor, text, this.font, color, Color.Transparent, alignment, rotation, 0f);

            if (loadTexture == null)
            {
                return;
            }

            // Works on a clone so the caller's insertion point is not moved.
            Point3D problemPosition = (Point3D)position.Clone();
            // When enabled, half the label width is added in the direction of the offset's sign,
            // using integer division. For example, offsetX -20 with width 40 becomes -40. A zero
            // offset adds nothing.
            var labelWidth = includeLabelWidth ? Math.Sign(offsetX) * (loadTexture.Size.Width / 2) : 0;
            var labelHeight = includeLabelHeight ? Math.Sign(offsetY) * (loadTexture.Size.Height / 2) : 0;

            problemPosition.X += (offsetX + labelWidth) * screenToWorld;
            problemPosition.Y += (offsetY + labelHeight) * screenToWorld;
            problemPosition.Z += offsetZ * screenToWorld;

            // The shifted world point is projected back to screen pixels and truncated to int for
            // DrawTextExt.
            Point3D screenPosition = editor.WorldToScreen(problemPosition);
            int screenX = (int)screenPosition.X;
            int screenY = (int)screenPosition.Y;

            editor.DrawTextExt(screenX, screenY, text, this.font, color, Color.Transparent, alignment, rotation, 0, false);
        }

        /// <summary>
        /// Estimates one force arrow length from the load factor and scale.
        /// </summary>
        private int GetForceArrowLength(double factor, double scale)
        {
            // Factory length times scale plus Margin, truncated. A length of 40 at scale 1.5 gives
            // 65.
            return (int)(this.pointLoadGeometryFactory.GetLoadArrowLength(factor) * scale + Margin);
        }

        /// <summary>
        /// Estimates one moment arrow length from the load factor and scale.
        /// </summary>
        private int GetMomentArrowLength(double factor, double scale)
        {
            // Uses the same formula and factory call as the force estimate; only the factor passed
            // in differs.
            return (int)(this.pointLoadGeometryFactory.GetLoadArrowLength(factor) * scale + Margin);
        }
    }
}
