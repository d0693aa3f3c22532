/*
 * Builds the Eyeshot entities that show the analytical model on its own editor layer. RenderModel
 * makes sure the layer exists and empties it. If the analysis has a model and the mesh or
 * all-results mode is on, it gathers inner lines, outlines, outlines of elements whose aspect
 * ratio is over the solver limit, and a shaded mesh, then adds them to that layer. BuildMeshEntity
 * is static and turns a model's element grid into one colored triangle mesh.
 * GreaterThenWithTolerance is the aspect-ratio test shared by the outlines and the mesh coloring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Diagrams;
using CustomEntities;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using EditorSupport;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Services;

namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    internal sealed class AnalyticalModelRenderer : BaseRenderer, AnalyticalModelRendererBase
    {
        private readonly IOutdatableAnalysis analyticalModelCalculator;

        /// <summary>
        /// The base gets null for the render context; this renderer works through the editor's
        /// entity list and layer helpers.
        /// </summary>
        public AnalyticalModelRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            IOutdatableAnalysis analyticalModelCalculator)
            : base(projectContext, editorContext, null)
        {
            this.analyticalModelCalculator = analyticalModelCalculator;
        }

        public void RenderModel()
        {
            CreateLayerIfNotExists();
            // The layer is emptied before the model check, so a missing analytical model leaves
            // the layer blank instead of showing the previous result.
            ClearLayer();
            var analyticalModel = analyticalModelCalculator.AnalyticalModel;
            if (analyticalModel == null)
                return;
            var entities = new List<Entity>();
            // All-results mode needs diagrams switched on, a stiffener diagram selected and
            // stiffeners in the model; then outlines are drawn even with the mesh hidden.
            var isAllResultsMode = Options.ShowDiagrams &&
                                   EditorContext.Diagrams.IsStiffenerItemSelected() &&
                                   ProjectContext.Model.HasLinearObjectStiffeners();
            if (Options.ShowMesh || isAllResultsMode)
            {
                // In all-results mode with the mesh hidden, inner lines appear only when
                // ContoursShowElements is set; the outlines below are added in either case.
                if (Options.ShowMesh || Options.ContoursShowElements)
                    foreach (var innerLine in analyticalModel.InnerLines)
                    {
                        var eyeshotPath = new CustomLinearPath(EyeshotHelper.Clone(innerLine.Points));
                        eyeshotPath.Translate(0, 0, DrawingConstants.LineOffsetSmall);
                        eyeshotPath.Color = DrawingConstants.SelectionColor;
                        eyeshotPath.ColorMethod = colorMethodType.byLayer;
                        eyeshotPath.VisualOrder = DrawingConstants.LineOffsetSmall;
                        entities.Add(eyeshotPath);
                    }
                foreach (var visualOutline in analyticalModel.Outlines)
                {
                    var eyeshotPath = new CustomLinearPath(EyeshotHelper.Clone(visualOutline.Points));
                    // Each path here uses the same value for its Z shift and its VisualOrder.
                    eyeshotPath.Translate(0, 0, DrawingConstants.OutlineOffset * 4);
                    eyeshotPath.Color = Color.Black;
                    eyeshotPath.ColorMethod = colorMethodType.byLayer;
                    eyeshotPath.VisualOrder = DrawingConstants.OutlineOffset * 4;
                    entities.Add(eyeshotPath);
                }
                if (Options.ShowMesh)
                {
                    var color = Color.FromArgb(255, 242, 91, 99);
                    // Only elements with geometry whose aspect ratio is over the solver limit by
                    // more than the tolerance get an outline here.
                    foreach (var meshElement in analyticalModel.Elements)
                        if (meshElement?.ShapeGeometry != null &&
                            GreaterThenWithTolerance(meshElement.MaxAspectRatio,
                                Model.SolverOptions.MaxAllowedAspectRatio))
                        {
                            // The first corner is repeated at the end, so the five points close
                            // the loop around the element.
                            var points = new[]
                            {
                                meshElement.TopLeftJoint.Location3D,
                                meshElement.TopRightJoint.Location3D,
                                meshElement.BottomRightJoint.Location3D,
                                meshElement.BottomLeftJoint.Location3D,
                                meshElement.TopLeftJoint.Location3D
                            };
                            // Cloning gives the path its own points, so the Translate below cannot
                            // shift the joints' Location3D objects.
                            points = points.Select(point => (Point3D) point.Clone()).ToArray();
                            var eyeshotPath = new CustomLinearPath(points);
                            eyeshotPath.Translate(0, 0, DrawingConstants.ArrowOffset);
                            eyeshotPath.Color = color;
                            eyeshotPath.LineWeight = 1;
                            eyeshotPath.LineWeightMethod = colorMethodType.byLayer;
                            eyeshotPath.ColorMethod = colorMethodType.byLayer;
                            eyeshotPath.VisualOrder = DrawingConstants.ArrowOffset;
                            entities.Add(eyeshotPath);
                        }

                    // Passing true colors over-limit elements in the pale invalid color. A null
                    // result, when no element has geometry, is left out.
                    var eyeshotMesh = BuildMeshEntity(analyticalModel, Model, Settings, true);
                    if (eyeshotMesh != null)
                        entities.Add(eyeshotMesh);
                }

                AddUniqueEntities(entities, LayerNames.AnalyticalModelLayer);
            }
            else
            {
                Editor.Entities.RemoveWhere(x => x.LayerName == LayerNames.AnalyticalModelLayer);
            }
        }

        public void ClearLayer()
        {
            Editor.Entities.RemoveWhere(x => x.LayerName == LayerNames.AnalyticalModelLayer);
        }

        /// <summary>
        /// Adds four points and two triangles for each element that has geometry. Corners are read
        /// from the model's grid lines by Column and Row, so LinesX needs an entry at Column + 1
        /// and LinesY at Row + 1.
        /// </summary>
        internal static CustomMeshEntity BuildMeshEntity(AnalyticalModel analyticalModel, WallModel wallModel,
            ISettingsManager setManager, bool applyAspectRatio)
        {
            var points = new List<Point3D>();
            var faces = new List<IndexTriangle>();
            var lines = analyticalModel.Lines;
            points.EnsureTotalCapacity(analyticalModel.NumberOfElements * 4 + 1);
            faces.EnsureTotalCapacity(analyticalModel.NumberOfElements * 2 + 1);
            var colorMesh = setManager.ObjectsSettings.PlatesColor.Convert();
            var invalidColor = Color.FromArgb(255, 242, 220, 220);
            foreach (var meshElement in analyticalModel.Elements)
            {
                if (meshElement?.ShapeGeometry == null)
                    continue;
                // For Column 2 and Row 5 the corners are p1 (X2, Y5), p2 (X2, Y6), p3 (X3, Y5) and
                // p4 (X3, Y6).
                var p1 = new Point3D(lines.LinesX[meshElement.Column], lines.LinesY[meshElement.Row]);
                var p2 = new Point3D(lines.LinesX[meshElement.Column], lines.LinesY[meshElement.Row + 1]);
                var p3 = new Point3D(lines.LinesX[meshElement.Column + 1], lines.LinesY[meshElement.Row]);
                var p4 = new Point3D(lines.LinesX[meshElement.Column + 1], lines.LinesY[meshElement.Row + 1]);
                points.Add(p1);
                points.Add(p2);
                points.Add(p3);
                points.Add(p4);
                // index is the count after adding, so index - 4 to index - 1 are p1 to p4. For the
                // first element this gives triangles (0, 1, 2) and (1, 3, 2), which split the quad
                // along the p2–p3 diagonal.
                var index = points.Count;
                var color = applyAspectRatio && GreaterThenWithTolerance(meshElement.MaxAspectRatio,
                    wallModel.SolverOptions.MaxAllowedAspectRatio)
                    ? invalidColor
                    : colorMesh;
                faces.Add(new ColorTriangle(index - 4, index - 3, index - 2, color.ToArgb()));
                faces.Add(new ColorTriangle(index - 3, index - 1, index - 2, color.ToArgb()));
            }

            // Returns null when no element had geometry, so callers must check the result.
            if (points.Any() && faces.Any())
            {
                var eyeshotMesh = new CustomMeshEntity(points, faces)
                {
                    ColorMethod = colorMethodType.byLayer,
                    VisualOrder = DrawingConstants.Epsilon,
                    EdgeStyle = devDept.Geometry.Entities.GMesh.edgeStyleType.None,
                    ShaderType = devDept.Graphics.shaderType.PhongNoCulling,
                    LineWeight = DrawingConstants.LineWidth
                };
                eyeshotMesh.Translate(0, 0, DrawingConstants.Epsilon);
                return eyeshotMesh;
            }

            return null;
        }

        /// <summary>
        /// True only when value exceeds reference by more than 0.001. Against a limit of 10,
        /// 10.0005 gives false and 10.002 gives true; equal or smaller values return false at once.
        /// </summary>
        private static bool GreaterThenWithTolerance(double value, double reference)
        {
            if (value <= reference)
                return false;
            return Math.Abs(value - reference) > 0.001;
        }

        private void CreateLayerIfNotExists()
        {
            if (!LayerExists(LayerNames.AnalyticalModelLayer))
                GetOrCreateLayer(LayerNames.AnalyticalModelLayer);
        }
    }
}
