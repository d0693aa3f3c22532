/*
 * Geometry routines for stiffeners in the wall editor: testing a screen point against a stiffener,
 * drawing stiffeners as filled strips, building cross-section outlines for round and flanged
 * rectangular sections, and checking a stiffener's length against design limits. Section
 * dimensions pass through a LengthConverter from the model's section unit to its structure unit,
 * so the outline builders work in structure units. Hit-testing and drawing build the same shape: a
 * start-to-end direction, its clockwise perpendicular, and four corners set half a width to each
 * side. All members are static and keep no state between calls.
 */
using System;
using App.Diagrams;
using EditorSupport;
using Palettes;
using PlateDesign;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using UnitFormatting;

namespace StiffenerEditing
{
    internal static class StiffenerGeometryHelper
    {
        /// <summary>
        /// Tests point against the stiffener as a band of the configured width around its
        /// start-to-end segment. Both endpoints are projected to screen with zero depth, so the
        /// settings width is applied in screen units, and point must therefore be given in screen
        /// coordinates.
        /// </summary>
        public static bool IsPointInStiffener(EditorContext2 context, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.ILinearObject stiffener, devDept.Geometry.Point3D point)
        {
            // Runs before StartPoint and EndPoint are read, so the corners are built from the
            // stiffener as NormalizeDirection leaves it.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DefinitionsHelper.NormalizeDirection(stiffener);

            devDept.Geometry.Point3D start;
            devDept.Geometry.Point3D end;
            {
                start = ((devDept.Eyeshot.Workspace)context.Editor).WorldToScreen(MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(stiffener.StartPoint, 0));
            }
            {
                end = ((devDept.Eyeshot.Workspace)context.Editor).WorldToScreen(Converter.ConvertD3D(stiffener.EndPoint, 0));
            }

            double halfWidth;
            {
                // The band reaches this far on each side of the centre line; for example, a width
                // of 8 puts the corners 4 units either side.
                halfWidth = context.Settings.ObjectsSettings.StiffenerWidth / 2;
            }

            devDept.Geometry.Vector3D direction;
            {
                direction = devDept.Geometry.Vector3D.Subtract(end, start);
            }
            {
                // Normalizing makes the normal unit length, so normal * halfWidth moves each
                // corner exactly halfWidth off the centre line.
                direction.Normalize();
            }
            devDept.Geometry.Vector3D normal;
            {
                normal = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.PerpendicularClockwise(direction);
            }

            // Left corners lie along the clockwise perpendicular and right corners lie opposite
            // it, which lets the polygon order below walk the perimeter without crossing itself.
            devDept.Geometry.Point3D startLeft = start + normal * halfWidth;
            devDept.Geometry.Point3D startRight = start - normal * halfWidth;
            devDept.Geometry.Point3D endLeft = end + normal * halfWidth;
            devDept.Geometry.Point3D endRight = end - normal * halfWidth;

            {
                // The order startRight, startLeft, endLeft, endRight goes once around the
                // rectangle, and repeating startRight closes the ring for the containment test.
                return MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotGeometry.IsInsideOrOnEdge(new System.Collections.Generic.List<devDept.Geometry.Point3D>() { startRight, startLeft, endLeft, endRight, startRight }, point);
            }
        }

        /// <summary>
        /// Draws each stiffener as a strip of two triangles. World-space corners are projected to
        /// screen before the triangles are drawn. Nothing is drawn when the render options hide
        /// stiffeners. offset shifts every endpoint in world space, and highlightMode sets the
        /// colour and opacity. Blend state is pushed before the loop and popped after it, so
        /// callers get the blend state back as it was.
        /// </summary>
        public static void DrawStiffeners(EditorContext2 context, System.Collections.Generic.IEnumerable<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.ILinearObject> stiffeners, HighlightMode highlightMode, devDept.Geometry.Point3D offset = null)
        {
            if (!context.RenderOptions.ShowStiffeners)
            {
                return;
            }

            // A null offset becomes a default-constructed point, so the additions in the loop need
            // no null check.
            offset = offset ?? new devDept.Geometry.Point3D();
            devDept.Graphics.RenderContextBase renderContext = ((devDept.Eyeshot.WorkspaceBase)context.Editor).renderContext;
            MeldaZa.Products.Wall.Services.ISettingsManager settings = context.Settings;
            System.Drawing.Color color = MeldaZa.CoreAssets.GUI.DesktopControls.Basic.LayoutHelper.ToDrawingColor(settings.ObjectsSettings.StiffenersColor);
            // Only Selected and Hovered switch to the default highlight colour; any other non-None
            // mode keeps the configured stiffener colour.
            if (highlightMode == HighlightMode.Selected || highlightMode == HighlightMode.Hovered)
            {
                color = MeldaZa.CoreAssets.GUI.DesktopControls.Basic.LayoutHelper.ToDrawingColor(AppDefaults.DefaultHighlightColor);
            }

            renderContext.PushBlendState();
            // Opaque (255) only for HighlightMode.None. Every other mode, including those that
            // keep the stiffener colour, draws at alpha 150 of 255.
            int alpha = highlightMode == HighlightMode.None ? 255 : 150;
            renderContext.SetColorWireframe(System.Drawing.Color.FromArgb(alpha, color), false);
            foreach (MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.ILinearObject stiffener in stiffeners)
            {
                // The offset is added after conversion and before the elevation is set, so it
                // moves the strip in X and Y while any Z it carries is overwritten just below.
                devDept.Geometry.Point3D start = Converter.ConvertD3D(stiffener.StartPoint, 0) + offset;
                devDept.Geometry.Point3D end = Converter.ConvertD3D(stiffener.EndPoint, 0) + offset;
                // A stiffener with a non-blank label is raised by the large label offset,
                // otherwise by the small one; ArrowOffset is then added on top, and both endpoints
                // take that height.
                double elevation = string.IsNullOrWhiteSpace(stiffener.Assignments.StiffenerLabel) ? DrawingConstants.LabelOffsetSmall : DrawingConstants.LabelOffsetLarge;
                elevation += DrawingConstants.ArrowOffset;
                start.Z = elevation;
                end.Z = elevation;
                // This value is used as world units per screen pixel at the strip's midpoint,
                // which keeps the strip a constant width on screen at any zoom. For example, a
                // 6-pixel width at 0.5 world units per pixel gives halfWidth = 6 / 2 * 0.5 = 1.5.
                double scale = context.Editor.ComputePreciseScreenToWorld((start + end) / 2);
                double halfWidth = LoadRenderExtensions.StiffenerPixelWidth(context.Settings.ObjectsSettings, context.Settings.GeneralSettings) / 2 * scale;
                devDept.Geometry.Vector3D direction;
                {
                    direction = devDept.Geometry.Vector3D.Subtract(end, start);
                }
                {
                    direction.Normalize();
                }
                devDept.Geometry.Vector3D normal;
                {
                    normal = EyeshotHelper.PerpendicularClockwise(direction);
                }

                devDept.Geometry.Point3D startLeft = start + normal * halfWidth;
                devDept.Geometry.Point3D startRight = start - normal * halfWidth;
                devDept.Geometry.Point3D endLeft = end + normal * halfWidth;
                devDept.Geometry.Point3D endRight = end - normal * halfWidth;
                // Each corner's Z is set explicitly, so all four share the elevation whatever Z
                // the normal carries.
                startLeft.Z = elevation;
                startRight.Z = elevation;
                endLeft.Z = elevation;
                endRight.Z = elevation;
                // Two triangles share the endRight-startLeft diagonal: (endRight, startRight,
                // startLeft) and (startLeft, endLeft, endRight), which together cover the quad.
                var triangles = new System.Collections.Generic.List<devDept.Geometry.Point3D>()
                    { endRight, startRight, startLeft, endLeft, endRight, startLeft };

                // The cast selects the list overload of WorldToScreen, which returns an array of
                // screen points in the same order, so DrawTriangles receives the triangles in
                // screen coordinates.
                devDept.Geometry.Point3D[] screenTriangles = ((devDept.Eyeshot.Workspace)context.Editor).WorldToScreen((System.Collections.Generic.IList<devDept.Geometry.Point3D>)triangles);
                renderContext.DrawTriangles(screenTriangles);
            }

            renderContext.PopBlendState();
        }

        /// <summary>
        /// Returns the section width (DimensionB) as X and the depth (DimensionD) as Y, each
        /// converted from the model's section length unit to its structure length unit.
        /// </summary>
        public static devDept.Geometry.Point2D GetStiffenerDimensions(EditorContext2 context, StiffenerDefinitionModel definition)
        {
            MeldaZa.CoreAssets.Units.LengthConverter converter = new LengthConverter();
            double width;
            {
                width = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.DimensionB);
            }

            double depth;
            {
                depth = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.DimensionD);
            }

            return new devDept.Geometry.Point2D(width, depth);
        }

        /// <summary>
        /// Builds the cross-section outline around center, with center.X as the horizontal position
        /// and center.Y as the vertical one. A round section becomes a 40-point circle whose
        /// diameter is the converted width. A rectangle lies in the XZ plane at Y 0, with flanges
        /// added at its sides according to FlangeProjection. Any other section type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static System.Collections.Generic.List<devDept.Geometry.Point3D> GetStiffenerOutline(devDept.Geometry.Point3D center, StiffenerDefinitionModel definition, EditorContext2 context)
        {
            devDept.Geometry.Point2D dimensions = GetStiffenerDimensions(context, definition);
            double width = dimensions.X;
            double depth = dimensions.Y;
            switch (definition.SectionType)
            {
                case StiffenerSectionType.Round:
                {
                    // The radius is half the converted width, so DimensionD plays no part for
                    // round sections.
                    return CreateCircleOutline(center, width / 2, 40, 0);
                }

                case StiffenerSectionType.Rectangle:
                {
                        LengthConverter converter = new LengthConverter();
                        // Core rectangle with width across X and depth along Z. For width 200 and
                        // depth 100 at the origin, topLeft is (-100, 0, 50) and bottomRight is
                        // (100, 0, -50).
                        devDept.Geometry.Point3D topLeft = new devDept.Geometry.Point3D(center.X - width / 2, 0, center.Y + depth / 2);
                        devDept.Geometry.Point3D topRight = new devDept.Geometry.Point3D(center.X + width / 2, 0, center.Y + depth / 2);
                        devDept.Geometry.Point3D bottomLeft = new devDept.Geometry.Point3D(center.X - width / 2, 0, center.Y - depth / 2);
                        devDept.Geometry.Point3D bottomRight = new devDept.Geometry.Point3D(center.X + width / 2, 0, center.Y - depth / 2);
                        double flangeWidthLeft;
                        {
                            flangeWidthLeft = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthLeft);
                        }

                        double flangeThicknessLeft;
                        {
                            flangeThicknessLeft = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeThicknessLeft);
                        }

                        double flangeWidthRight;
                        {
                            flangeWidthRight = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthRight);
                        }

                        double flangeThicknessRight;
                        {
                            flangeThicknessRight = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeThicknessRight);
                        }

                        // A flange counts only when both its width and its thickness are positive.
                        // With no flange, the plain four-corner rectangle is returned whatever
                        // FlangeProjection says.
                        bool hasLeftFlange = flangeWidthLeft > 0 && flangeThicknessLeft > 0;
                        bool hasRightFlange = flangeWidthRight > 0 && flangeThicknessRight > 0;
                        if ((hasLeftFlange | hasRightFlange))
                        {
                            switch (definition.FlangeProjection)
                            {
                                // Here each flange sits flush with the top edge and runs from the
                                // top corner outward by its width and down by its thickness.
                                case StiffenerFlangeProjection.ToTheLeft:
                                {
                                        devDept.Geometry.Point3D leftFlangeOuterTop = new devDept.Geometry.Point3D(topLeft.X - flangeWidthLeft, 0, topLeft.Z);
                                        devDept.Geometry.Point3D leftFlangeOuterBottom = new devDept.Geometry.Point3D(leftFlangeOuterTop.X, 0, leftFlangeOuterTop.Z - flangeThicknessLeft);
                                        devDept.Geometry.Point3D leftFlangeInnerBottom = new devDept.Geometry.Point3D(topLeft.X, 0, leftFlangeOuterBottom.Z);
                                        devDept.Geometry.Point3D rightFlangeOuterTop = new devDept.Geometry.Point3D(topRight.X + flangeWidthRight, 0, topRight.Z);
                                        devDept.Geometry.Point3D rightFlangeOuterBottom = new devDept.Geometry.Point3D(rightFlangeOuterTop.X, 0, rightFlangeOuterTop.Z - flangeThicknessRight);
                                        devDept.Geometry.Point3D rightFlangeInnerBottom = new devDept.Geometry.Point3D(topRight.X, 0, rightFlangeOuterBottom.Z);
                                        if (hasLeftFlange & hasRightFlange)
                                        {
                                            // When a flange is as thick as the section is deep
                                            // (within IsNear's tolerance), its inner bottom corner
                                            // would land on a core corner, so both points are
                                            // dropped and the flange's outer bottom joins the core
                                            // bottom directly. Here only the left flange spans the
                                            // full depth.
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && !PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, leftFlangeOuterBottom };
                                            }

                                            if (!PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom, leftFlangeOuterTop };
                                            }

                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                // When both flanges span the full depth, the shape
                                                // is one rectangle from the left flange tip to the
                                                // right flange tip.
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { rightFlangeOuterTop, rightFlangeOuterBottom, leftFlangeOuterBottom, leftFlangeOuterTop };
                                            }

                                            // In the general case the top edge runs straight from
                                            // one flange tip to the other, then steps in under
                                            // each flange. Example: width 200, depth 100, and
                                            // flanges 50 wide and 20 thick give tips at x plus or
                                            // minus 150 with z from 50 to 30, stepping in at x
                                            // plus or minus 100.
                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom };
                                        }
                                        else if (hasLeftFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft))
                                            {
                                                // The left flange spans the full depth, so four
                                                // points describe the widened rectangle.
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, bottomRight, leftFlangeOuterBottom };
                                            }

                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, bottomRight, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom };
                                        }
                                        else if (hasRightFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft };
                                            }

                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, bottomLeft };
                                        }

                                        return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
                                    }

                                case StiffenerFlangeProjection.AtTheMiddle:
                                {
                                        // Here the flanges are centred vertically on center.Y and
                                        // reach half their thickness above and below it; the inner
                                        // points share X with the core's sides.
                                        devDept.Geometry.Point3D rightFlangeInnerTop = new devDept.Geometry.Point3D(bottomRight.X, 0, center.Y + flangeThicknessRight / 2);
                                        devDept.Geometry.Point3D rightFlangeOuterTop = new devDept.Geometry.Point3D(bottomRight.X + flangeWidthRight, 0, center.Y + flangeThicknessRight / 2);
                                        devDept.Geometry.Point3D rightFlangeOuterBottom = new devDept.Geometry.Point3D(bottomRight.X + flangeWidthRight, 0, center.Y - flangeThicknessRight / 2);
                                        devDept.Geometry.Point3D rightFlangeInnerBottom = new devDept.Geometry.Point3D(bottomRight.X, 0, center.Y - flangeThicknessRight / 2);
                                        devDept.Geometry.Point3D leftFlangeInnerTop = new devDept.Geometry.Point3D(bottomLeft.X, 0, center.Y + flangeThicknessLeft / 2);
                                        devDept.Geometry.Point3D leftFlangeOuterTop = new devDept.Geometry.Point3D(bottomLeft.X - flangeWidthLeft, 0, center.Y + flangeThicknessLeft / 2);
                                        devDept.Geometry.Point3D leftFlangeOuterBottom = new devDept.Geometry.Point3D(bottomLeft.X - flangeWidthLeft, 0, center.Y - flangeThicknessLeft / 2);
                                        devDept.Geometry.Point3D leftFlangeInnerBottom = new devDept.Geometry.Point3D(bottomLeft.X, 0, center.Y - flangeThicknessLeft / 2);
                                        if (hasLeftFlange & hasRightFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && !PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                // Only the left flange spans the full depth, so its
                                                // inner points are dropped and the outline runs from
                                                // its tip along the core top to the right flange.
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, leftFlangeOuterBottom };
                                            }

                                            if (!PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                            }

                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                // Both flanges span the full depth; the first point
                                                // is repeated at the end, which closes this ring.
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { rightFlangeOuterTop, rightFlangeOuterBottom, leftFlangeOuterBottom, leftFlangeOuterTop, rightFlangeOuterTop };
                                            }

                                            // The general case walks from topLeft across the top,
                                            // out and back along the right flange, down to the
                                            // bottom, then out and back along the left flange, for
                                            // 12 points. With width 200, depth 100, and flanges 50
                                            // wide and 20 thick, the flange edges sit at z plus or
                                            // minus 10 and the tips at x plus or minus 150.
                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                        }
                                        else if (hasLeftFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, bottomRight, leftFlangeOuterBottom };
                                            }

                                            // Only a left flange is present and it is shallower
                                            // than the core, so the outline follows the core and
                                            // then goes out and back along the left flange at
                                            // mid-height.
                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft, leftFlangeInnerBottom, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                        }
                                        else if (hasRightFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft };
                                            }

                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, rightFlangeOuterBottom, rightFlangeInnerBottom, bottomRight, bottomLeft };
                                        }

                                        return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
                                    }

                                case StiffenerFlangeProjection.ToTheRight:
                                {
                                        // Here each flange sits flush with the bottom edge and
                                        // runs from the bottom corner outward by its width and up
                                        // by its thickness.
                                        devDept.Geometry.Point3D leftFlangeInnerTop = new devDept.Geometry.Point3D(bottomLeft.X, 0, bottomLeft.Z + flangeThicknessLeft);
                                        devDept.Geometry.Point3D leftFlangeOuterTop = new devDept.Geometry.Point3D(leftFlangeInnerTop.X - flangeWidthLeft, 0, leftFlangeInnerTop.Z);
                                        devDept.Geometry.Point3D leftFlangeOuterBottom = new devDept.Geometry.Point3D(leftFlangeOuterTop.X, 0, bottomLeft.Z);
                                        devDept.Geometry.Point3D rightFlangeInnerTop = new devDept.Geometry.Point3D(bottomRight.X, 0, bottomRight.Z + flangeThicknessRight);
                                        devDept.Geometry.Point3D rightFlangeOuterTop = new devDept.Geometry.Point3D(rightFlangeInnerTop.X + flangeWidthRight, 0, rightFlangeInnerTop.Z);
                                        devDept.Geometry.Point3D rightFlangeOuterBottom = new devDept.Geometry.Point3D(rightFlangeOuterTop.X, 0, bottomRight.Z);
                                        if (hasLeftFlange & hasRightFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && !PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, bottomRight, leftFlangeOuterBottom };
                                            }

                                            if (!PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                // Only the right flange spans the full depth, so the
                                                // right side is its outer edge and the left flange
                                                // is walked from the bottom up.
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                            }

                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft) && PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { rightFlangeOuterTop, rightFlangeOuterBottom, leftFlangeOuterBottom, leftFlangeOuterTop };
                                            }

                                            // In the general case the flange bottoms lie on the
                                            // core's bottom line, so bottomRight and bottomLeft
                                            // are dropped and the edge runs straight from tip to
                                            // tip. With width 200, depth 100, and flanges 50 by
                                            // 20, the tips reach x plus or minus 150 between z -50
                                            // and -30.
                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                        }
                                        else if (hasLeftFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessLeft))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { leftFlangeOuterTop, topRight, bottomRight, leftFlangeOuterBottom };
                                            }

                                            // The left flange lies along the bottom, so bottomLeft
                                            // falls on that edge and is left out.
                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, leftFlangeOuterBottom, leftFlangeOuterTop, leftFlangeInnerTop };
                                        }
                                        else if (hasRightFlange)
                                        {
                                            if (PointsConverter.IsNear(depth, flangeThicknessRight))
                                            {
                                                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft };
                                            }

                                            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, rightFlangeInnerTop, rightFlangeOuterTop, rightFlangeOuterBottom, bottomLeft };
                                        }

                                        return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
                                    }

                                // An unrecognised projection value gives the plain rectangle and
                                // ignores the flanges.
                                default:
                                {
                                    return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
                                }
                            }
                        }

                        return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
                    }

                default:
                {
                    // Only Round and Rectangle are handled, so any other SectionType ends here.
                    throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Returns segments points on a circle of the given radius, with X from center.X and Z from
        /// center.Y. The index runs from segments - 1 down to 0, so angles decrease; for segments 4
        /// and startAngle 0 they are 3π/2, π, π/2, 0. The first point is not repeated at the end.
        /// With segments 0 or less the loop never runs and the list is empty.
        /// </summary>
        public static System.Collections.Generic.List<devDept.Geometry.Point3D> CreateCircleOutline(devDept.Geometry.Point3D center, double radius, int segments, double startAngle)
        {
            System.Collections.Generic.List<devDept.Geometry.Point3D> points = new System.Collections.Generic.List<devDept.Geometry.Point3D>();
            double step = 2 * System.Math.PI / segments;
            double centerX = center.X;
            double centerZ = center.Y;
            {
                for (int index = segments - 1; index >= 0; index--)
                {
                    double x = centerX + radius * System.Math.Cos(index * step + startAngle);
                    double z = centerZ + radius * System.Math.Sin(index * step + startAngle);
                    points.Add(new devDept.Geometry.Point3D(x, center.Y, z));
                }
            }

            return points;
        }

        /// <summary>
        /// Gives the four corners of a size.X by size.Y rectangle in the XZ plane at Y 0, centred
        /// on center.X with center.Y as Z, in the order topLeft, topRight, bottomRight, bottomLeft.
        /// The ring is not closed, and size.Z plays no part.
        /// </summary>
        public static System.Collections.Generic.List<devDept.Geometry.Point3D> CreateRectangleOutline(devDept.Geometry.Point3D center, devDept.Geometry.Point3D size)
        {
            devDept.Geometry.Point3D topLeft = new devDept.Geometry.Point3D(center.X - size.X / 2, 0, center.Y + size.Y / 2);
            devDept.Geometry.Point3D topRight = new devDept.Geometry.Point3D(center.X + size.X / 2, 0, center.Y + size.Y / 2);
            devDept.Geometry.Point3D bottomLeft = new devDept.Geometry.Point3D(center.X - size.X / 2, 0, center.Y - size.Y / 2);
            devDept.Geometry.Point3D bottomRight = new devDept.Geometry.Point3D(center.X + size.X / 2, 0, center.Y - size.Y / 2);
            {
                return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft };
            }
        }

        /// <summary>
        /// Returns a closed five-point rectangle spanning the core width plus any positive flange
        /// widths. Its height is the caller's height rather than the section depth, so flange
        /// thickness and projection play no part. Unlike GetStiffenerOutline, the corners use X and
        /// Y. Example: width 200, left flange 50, no right flange, and height 300 at the origin
        /// give x from -150 to 100 and y plus or minus 150.
        /// </summary>
        public static System.Collections.Generic.List<devDept.Geometry.Point3D> GetFlangedOutline(devDept.Geometry.Point3D center, StiffenerDefinitionModel definition, double height, EditorContext2 context)
        {
            devDept.Geometry.Point2D dimensions = GetStiffenerDimensions(context, definition);
            double width = dimensions.X;
            MeldaZa.CoreAssets.Units.LengthConverter converter = new LengthConverter();
            double flangeWidthLeft;
            {
                flangeWidthLeft = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthLeft);
            }

            double flangeWidthRight;
            {
                flangeWidthRight = converter.Convert(context.ProjectContext.Model.Units.DimensionSection, context.ProjectContext.Model.Units.DimensionStructure, definition.FlangeWidthRight);
            }

            devDept.Geometry.Point3D topLeft = new devDept.Geometry.Point3D(center.X - width / 2, center.Y + height / 2);
            devDept.Geometry.Point3D topRight = new devDept.Geometry.Point3D(center.X + width / 2, center.Y + height / 2);
            devDept.Geometry.Point3D bottomLeft = new devDept.Geometry.Point3D(center.X - width / 2, center.Y - height / 2);
            devDept.Geometry.Point3D bottomRight = new devDept.Geometry.Point3D(center.X + width / 2, center.Y - height / 2);
            // A zero or negative flange width leaves that side at the core edge.
            if (flangeWidthLeft > 0)
            {
                topLeft.X -= flangeWidthLeft;
                bottomLeft.X -= flangeWidthLeft;
            }

            if (flangeWidthRight > 0)
            {
                topRight.X += flangeWidthRight;
                bottomRight.X += flangeWidthRight;
            }

            // Repeating topLeft closes the ring.
            return new System.Collections.Generic.List<devDept.Geometry.Point3D>() { topLeft, topRight, bottomRight, bottomLeft, topLeft };
        }

        /// <summary>
        /// Returns true with message null when the length is acceptable. Otherwise it returns false
        /// with a localized message. A non-positive length is reported with its own message before
        /// the range result is looked at. Any other out-of-range length reports the boundary
        /// maximum, formatted in the model's structure dimension unit.
        /// </summary>
        public static bool ValidateStiffenerLength(IWallProjectContext projectContext, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.ILinearObject stiffener, out string message)
        {
            message = null;
            // The design boundaries are rebuilt from a fresh report context on every call.
            DesignSettings validator = DesignDefaults.CreateBoundaries(projectContext.Model.CreateReportContext());
            double length = DefinitionsHelper.GetLength(stiffener);
            RangeCheckResult validationResult = validator.Stiffeners.StiffenerLength.ValidateRangeValue(length);
            if (length <= 0)
            {
                message = Strings.StringStiffenerLengthMustBeGreaterThanZero.Localize();
                return false;
            }

            if (!validationResult.IsValid)
            {
                // When the boundary has no maximum, GetValueOrDefault yields 0 and that is the
                // value the message shows.
                string maxLengthString = projectContext.Model.Units.Metadata.DimensionStructureFormatter
                    .CreateDisplayValue(validator.Stiffeners.StiffenerLength.Max.GetValueOrDefault());
                message = Strings.StringStiffenerCannotBeLongerThan0.FormatWith(maxLengthString).Localize();
                return false;
            }

            return true;
        }
    }
}
