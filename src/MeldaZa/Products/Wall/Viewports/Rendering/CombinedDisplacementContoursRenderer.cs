/*
 * Draws displacement contour results into the combined-contours layer of the editor workspace: a
 * fan-triangulated mesh of the contour drawing elements, the analytical model's inner lines,
 * stiffener lines and original-shape guides. RenderContours is the entry point. It first removes
 * whatever the previous call added, then reads the selected contour and options from the shared
 * editor context. When deformation is possible it builds a DeformedContourProjector and passes it
 * to the helpers, which move points by per-point or per-joint displacement vectors. Every entity
 * created is tracked in one list, and the render also fills stiffener snapping items, the
 * context's current deformer and the Mesh property.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Palettes;
using App.Diagrams;
using App.Geometry;
using ContourEngine;
using EditorSupport;
using MeshGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using MeldaZa.Products.Wall.Model.Entities;
using CustomEntities;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ViewportState;

namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    internal sealed class CombinedDisplacementContoursRenderer : BaseRenderer, IDisposable, CombinedDisplacementContoursRendererBase
    {
        /// <summary>
        /// Name under which PrepareRenderer registers the semi-transparent plate-colored material.
        /// </summary>
        private const string MaterialName = "CombinedDisplacementContourMaterial";
        /// <summary>
        /// Every entity added by the last render; ClearContours removes exactly these from the
        /// workspace, so anything drawn must be added here to be cleaned up later.
        /// </summary>
        private readonly List<Entity> _entities = new List<Entity>();
        /// <summary>
        /// Its SmartGridBox feeds the scale factor passed to the deformation projector.
        /// </summary>
        private readonly EditorMessage _gridRendered;

        private readonly ISolverController _solverResults;
        /// <summary>
        /// Set on each RenderContours call and read by the helper methods; true only when the
        /// options ask for deformed contours and the selected contour allows deforming.
        /// </summary>
        private bool _useDeformedGeometry;

        public CombinedDisplacementContoursRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, ISolverController solverResults, EditorMessage gridRendered)
            : base(projectContext, editorContext, null)
        {
            _solverResults = solverResults;
            _gridRendered = gridRendered;
        }

        /// <summary>
        /// The mesh from the latest BuildContourMesh; null after ClearContours or when the result
        /// had no drawing elements.
        /// </summary>
        public CustomMeshEntity Mesh { get; private set; }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        public void RenderContours()
        {
            // The layer and material are ensured before drawing, and old entities are cleared
            // before the early returns, so turning contours off or selecting another direction
            // leaves the view empty rather than stale.
            PrepareRenderer();
            ClearContours();
            var meshing = _solverResults.AnalyticalModel;
            var shouldRenderContours = Options.ShowContours && (Model != null);
            var drawingContours = EditorContext.Contours.Data as ContourResult;
            var selectedContour = EditorContext.Contours.SelectedItem as ContourTreeItem;
            if (!shouldRenderContours) return;
            // Only Dxyz displacement contours are drawn here; any other direction, or no
            // selected contour, leaves nothing rendered.
            if (selectedContour?.DeformationDirection != PointAxis.Undeformed) return;
            EditorContext.Contours.StiffenerElementsSnapItems.Clear();
            _useDeformedGeometry = Options.ContoursShowDeformed && (selectedContour?.AllowDeforming == true);
            // The factor is 1.0 when either the contour data or the selection is missing;
            // otherwise it comes from the selected direction.
            var deformationMagnitude = (drawingContours == null || selectedContour == null) ? 1.0 : DeformedContourProjector.GetDirectionFactor(selectedContour.DeformationDirection);
            // The length unit is only resolved when the contour allows deforming; a null unit here
            // means no projector below.
            var deformedScale = selectedContour != null && selectedContour.AllowDeforming
                ? (LengthUnit?)selectedContour?.FindUnit()
                : null;
            var lengthUnit = ProjectContext.Model.Units.DimensionStructure;
            // The projector exists only when both contour data and a unit are present; with null,
            // none of the helpers moves any point.
            var combinedContourDeformationMethod = drawingContours == null || deformedScale == null
                ? null
                : new DeformedContourProjector(drawingContours, CalculateScaleFactor(_gridRendered.SmartGridBox, 0.045), Options, deformationMagnitude, deformedScale.Value, lengthUnit);
            // A missing or empty result skips the mesh, so Mesh stays null.
            if (drawingContours != null && drawingContours.DrawingElements.Any())
            {
                BuildContourMesh(drawingContours, combinedContourDeformationMethod);
            }

            RenderInnerLines(combinedContourDeformationMethod, drawingContours, meshing, selectedContour);
            // Stiffeners need the analytical model for their geometry and the contour data for
            // joint lookups.
            if (Options.ShowStiffeners && meshing != null && drawingContours != null) RenderStiffeners(combinedContourDeformationMethod, meshing, drawingContours, selectedContour);
            base.AddUniqueEntities(_entities, LayerNames.CombinedContoursLayer);
            // Set even when null, so the shared contour context holds the projector used for this
            // drawing, or null when none was used.
            EditorContext.Contours.CurrentDeformer = combinedContourDeformationMethod;
            return;
        }

        public void ClearContours()
        {
            // Removal must come before _entities.Clear(); otherwise the list identifying the old
            // entities is lost and they stay in the workspace.
            ListExtensions.RemoveMatching<Entity, Entity>(((devDept.Eyeshot.Workspace)Editor).Entities, _entities);
            _entities.Clear();
            Mesh = null;
            _useDeformedGeometry = false;
        }

        private void RenderStiffeners(IPointMover pointMover, AnalyticalModel analyticalModel, ContourResult contours, ContourTreeItem selectedContour)
        {
            // Deformed branch: stiffeners are built at Z 0, moved by their start and end joint
            // vectors, then raised by LabelOffsetLarge, and a stiffener missing either joint value
            // is not drawn at all. A null mover falls through to the flat branch below.
            if (_useDeformedGeometry && pointMover != null && contours != null)
            {
                var offset = DrawingConstants.LabelOffsetLarge;
                foreach (var current in analyticalModel.StiffenerElements)
                {
                    var point = Converter.ConvertD3D(current.StartPoint, 0.0);
                    var point2 = Converter.ConvertD3D(current.EndPoint, 0.0);
                    if (contours.TryGetJointValue(current.StartJoint.JointId, out var vector) && contours.TryGetJointValue(current.EndJoint.JointId, out var vector2))
                    {
                        pointMover.MovePoint(point, vector);
                        pointMover.MovePoint(point2, vector2);
                        point.Z += offset;
                        point2.Z += offset;
                        var item = CreateStiffenerLine(point, point2);
                        _entities.Add(item);
                        // The snapping line keeps the displaced endpoints and both vectors, and is
                        // linked from both the snap list and the line's EntityData.
                        var snappingLine = new LinearElementSnappingLine(current, point, point2, vector, vector2);
                        EditorContext.Contours.StiffenerElementsSnapItems.Add(snappingLine);
                        item.EntityData = snappingLine;
                    }
                }
                return;
            }

            // Flat branch: every stiffener is drawn at the label offset, but only those with both
            // joint values get a snapping item, and these lines carry no EntityData.
            if (contours != null)
            {
                var offset2 = DrawingConstants.LabelOffsetLarge;
                foreach (var current2 in analyticalModel.StiffenerElements)
                {
                    var line = CreateStiffenerLine(Converter.ConvertD3D(current2.StartPoint, offset2), Converter.ConvertD3D(current2.EndPoint, offset2));
                    _entities.Add(line);
                    if (contours.TryGetJointValue(current2.StartJoint.JointId, out var vector3) && contours.TryGetJointValue(current2.EndJoint.JointId, out var vector4))
                    {
                        EditorContext.Contours.StiffenerElementsSnapItems.Add(new LinearElementSnappingLine(current2, line.StartPoint, line.EndPoint, vector3, vector4));
                    }
                }
            }
        }

        private void PrepareRenderer()
        {
            if (!LayerExists(LayerNames.CombinedContoursLayer)) GetOrCreateLayer(LayerNames.CombinedContoursLayer);
            // Alpha 125 makes the plate-colored material semi-transparent.
            GetOrCreateMaterial(MaterialName, Color.FromArgb(125, LayoutHelper.ToDrawingColor(Settings.ObjectsSettings.PlatesColor)));
        }

        /// <summary>
        /// Arrays are sized up front for AppendFanTriangles to fill; EntityData holds a placeholder
        /// dictionary until BuildContourMesh replaces it with the face map.
        /// </summary>
        private CustomMeshEntity CreateMesh(int triangleCount, int vertexCount)
        {
            var customMeshEntity = new CustomMeshEntity();
            customMeshEntity.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
            customMeshEntity.Triangles = new IndexTriangle[triangleCount];
            customMeshEntity.VisualOrder = DrawingConstants.Epsilon;
            customMeshEntity.Vertices = new Point3D[vertexCount];
            customMeshEntity.EdgeStyle = devDept.Geometry.Entities.GMesh.edgeStyleType.None;
            customMeshEntity.ShaderType = devDept.Graphics.shaderType.GLSLContourColorII;
            customMeshEntity.EntityData = new Dictionary<int, int>();
            customMeshEntity.Color = Color.FromArgb(255, LayoutHelper.ToDrawingColor(Settings.ObjectsSettings.PlatesColor));
            return customMeshEntity;
        }

        private void BuildContourMesh(ContourResult contours, IPointMover pointMover)
        {
            // Each element is a polygon split into a fan, so n points give n minus 2 triangles;
            // for example a quad and a triangle need 4 + 3 = 7 vertices and 2 + 1 = 3 triangles.
            var vertexCount = contours.DrawingElements.Sum(e => e.Points.Length);
            var triangleCount = contours.DrawingElements.Sum(e => e.Points.Length - 2);
            var customMeshEntity = CreateMesh(triangleCount, vertexCount);
            var vertexOffset = 0;
            var triangleIndex = 0;
            var color = LayoutHelper.ToDrawingColor(Settings.ObjectsSettings.PlatesColor, byte.MaxValue);
            var faceMap = new Dictionary<int, int>();
            // vertexOffset advances by each element's point count so its triangles index its own
            // block of vertices; AppendFanTriangles returns the next free triangle slot.
            foreach (var drawingElementXYZ in contours.DrawingElements)
            {
                if (_useDeformedGeometry)
                {
                    var points = GetElementPoints(pointMover, drawingElementXYZ, Options);
                    triangleIndex = CustomEntityFactory.AppendFanTriangles(points, customMeshEntity, vertexOffset, drawingElementXYZ, triangleIndex, faceMap, color);
                    vertexOffset += points.Length;
                }
                else
                {
                    // Passing null as the mover makes GetElementPoints keep the original
                    // positions.
                    var plainPoints = GetElementPoints(null, drawingElementXYZ, Options);
                    triangleIndex = CustomEntityFactory.AppendFanTriangles(plainPoints, customMeshEntity, vertexOffset, drawingElementXYZ, triangleIndex, faceMap, color);
                    vertexOffset += plainPoints.Length;
                }
            }
            // The face map filled during the loop replaces the placeholder EntityData.
            customMeshEntity.EntityData = faceMap;
            Mesh = customMeshEntity;
            _entities.Add(customMeshEntity);
        }

        private Point3D[] GetElementPoints(IPointMover pointMover, DrawingElementXYZ element, WallRenderOptions options)
        {
            var result = new Point3D[element.Points.Length];
            // Deformation needs a contour item that allows deforming, the deformed option, a mover
            // and one value per point; when the counts differ, the element is drawn undeformed
            // instead of reading past PointValues.
            var deform = (EditorContext.Contours.SelectedItem is ContourTreeItem contourTreeItem) && (pointMover != null) && (element.Points.Length == element.PointValues.Length) && options.ContoursShowDeformed && contourTreeItem.AllowDeforming;
            for (var i = 0; i < element.Points.Length; i++)
            {
                var source = element.Points[i];
                // Only X and Y are copied from the source; the point passed to MovePoint is the
                // one stored, and any return value is ignored.
                var point3D = new Point3D(source.X, source.Y);
                if (deform) pointMover.MovePoint(point3D, element.PointValues[i]);
                result[i] = point3D;
            }
            return result;
        }

        private void RenderInnerLines(IPointMover pointMover, ContourResult contours, AnalyticalModel analyticalModel, ContourTreeItem selectedContour)
        {
            if (analyticalModel == null) return;
            // With a header row or no selection, element lines use the selection color; a concrete
            // contour uses the translucent guide color.
            var lineColor = ((selectedContour == null) || selectedContour.IsHeader) ? DrawingConstants.SelectionColor : DrawingConstants.GuideColorAlpha;
            var contoursShowElements = Options.ContoursShowElements;
            foreach (var inner in analyticalModel.InnerLines)
            {
                if (_useDeformedGeometry && (contours != null) && (pointMover != null) && contoursShowElements)
                {
                    var points = new Point3D[inner.Points.Count];
                    var allMapped = true;
                    for (var i = 0; i < inner.Points.Count; i++)
                    {
                        var item = inner.Points[i];
                        var point3D = new Point3D(item.X, item.Y);
                        // Points are matched by exact coordinates in ValuesCache; one unmatched
                        // point drops the whole line, so no partly deformed path is drawn.
                        if (!contours.ValuesCache.TryGetValue(point3D, out var vector) || (selectedContour == null))
                        {
                            allMapped = false;
                            break;
                        }
                        pointMover.MovePoint(point3D, vector);
                        // Offset by TextSpacing in Z from the displaced position.
                        point3D.Z += DrawingConstants.TextSpacing;
                        points[i] = point3D;
                    }
                    if (allMapped) _entities.Add(CustomEntityFactory.CreateCustomLinearPath(points, lineColor, 1));
                }
                // Original-shape guide at width 3, drawn when both the original shape and the
                // deformed shape are shown; the points are cloned so workspace entities do not
                // share Point3D instances with the model.
                if (Options.ContoursShowOriginalShape && Options.ContoursShowDeformed) _entities.Add(CustomEntityFactory.CreateCustomLinearPath(inner.Points.Select(p => (Point3D)p.Clone()).ToList(), DrawingConstants.GuideColor, 3));
                // Plain element lines only when geometry is not deformed, so deformed and flat
                // element lines never both appear.
                if (contoursShowElements && !_useDeformedGeometry) _entities.Add(CustomEntityFactory.CreateCustomLinearPath(inner.Points.Select(p => (Point3D)p.Clone()).ToList(), lineColor, 1));
            }
            // Linear objects with a non-blank stiffener label are drawn as width-3 guide lines at
            // TextSpacing height.
            if (Options.ContoursShowOriginalShape) _entities.AddRange(Model.LinearObjects.Where(o => !string.IsNullOrWhiteSpace(o.LinearObjectAssignments.StiffenerLabel)).Select(o => CustomEntityFactory.CreateCustomLinearPath(new List<Point3D>
            {
                Converter.ConvertD3D(o.StartPoint, DrawingConstants.TextSpacing),
                Converter.ConvertD3D(o.EndPoint, DrawingConstants.TextSpacing)
            }, DrawingConstants.GuideColor, 3)));
            if (Options.ContoursShowOriginalShape && Options.ContoursShowDeformed) _entities.AddRange(Model.LinearObjects.Where(o => !string.IsNullOrWhiteSpace(o.LinearObjectAssignments.StiffenerLabel)).Select(o => CustomEntityFactory.CreateCustomLinearPath(new List<Point3D>
            {
                Converter.ConvertD3D(o.StartPoint, DrawingConstants.TextSpacing),
                Converter.ConvertD3D(o.EndPoint, DrawingConstants.TextSpacing)
            }, DrawingConstants.GuideColor, 3)));
        }

        /// <summary>
        /// Color and width come from the contour stiffener settings, with both methods set to
        /// byLayer.
        /// </summary>
        private CustomLineEntity CreateStiffenerLine(Point3D start, Point3D end)
        {
            return new CustomLineEntity(start, end)
            {
                ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer,
                Color = LayoutHelper.ToDrawingColor(Settings.ObjectsSettings.ContourStiffenersColor),
                LineWeight = (float)Settings.ObjectsSettings.ContourStiffenersWidth,
                LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer
            };
        }
    }
}
