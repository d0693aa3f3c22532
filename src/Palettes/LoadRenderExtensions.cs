/*
 * Turns stored load assignments into render data for one load case: point loads on nodes, uniform
 * line loads on linear objects, and uniform or linear area loads on plates. Each builder returns
 * null when there is nothing to draw. Other helpers derive pixel sizes from the settings
 * percentages, trim numeric text, and find the largest vertical area load across plates using a
 * shared calculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.Services.LinearAreaLoads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads;

namespace Palettes
{
    internal static class LoadRenderExtensions
    {
        /// <summary>
        /// Scales the node size by the global percentage, floors the result at 3, then truncates.
        /// For example, NodeSize 7 at 45 percent gives 3.15, so 3; at 200 percent it gives 14.
        /// </summary>
        public static int NodePixelSize(this PointComparison.RenderContext2 context)
        {
            return (int)Math.Max(context.Settings.NodeSize * context.GeneralSettings.GlobalNodesAndStiffenersSize / 100d, 3);
        }

        /// <summary>
        /// Uses the same formula for selected nodes, but is declared without this, so it must be
        /// called as a static method rather than on the context.
        /// </summary>
        public static int SelectedNodePixelSize(PointComparison.RenderContext2 context)
        {
            return (int)Math.Max(context.Settings.SelectedNodeSize * context.GeneralSettings.GlobalNodesAndStiffenersSize / 100d, 3);
        }

        public static int StiffenerPixelWidth(this PointComparison.RenderContext2 context)
        {
            return StiffenerPixelWidth(context.ObjectsSettings, context.GeneralSettings);
        }

        /// <summary>
        /// The floor here is 1 rather than 3: width 3 at 20 percent gives 0.6, which is raised to
        /// 1.
        /// </summary>
        public static int StiffenerPixelWidth(ObjectsSettings objectsSettings, GeneralSettings generalSettings)
        {
            return (int)Math.Max(objectsSettings.StiffenerWidth * generalSettings.GlobalNodesAndStiffenersSize / 100d, 1);
        }

        /// <summary>
        /// Strips trailing zeros after a decimal point, then a bare trailing point: "12.500" gives
        /// "12.5" and "3.000" gives "3". Only '.' counts as the separator, so "1,500" and "100"
        /// come back unchanged.
        /// </summary>
        public static string TrimTrailingZeros(this string text)
        {
            // Exponent text is returned as is because trimming would change its value: "1.5E10"
            // would become "1.5E1".
            if (text.IndexOf("E", StringComparison.Ordinal) >= 0 || text.IndexOf("e", StringComparison.Ordinal) >= 0)
            {
                return text;
            }

            while (text.Contains('.') && text.Last() == '0')
            {
                text = text.Remove(text.Count() - 1);
            }

            // Needs non-empty input: Last throws InvalidOperationException on an empty string, and
            // a null text throws earlier at IndexOf.
            if (text.Last() == '.')
            {
                text = text.Remove(text.Count() - 1);
            }

            return text;
        }

        /// <summary>
        /// Returns null when the node has no point load in the case or that load is empty.
        /// Otherwise it copies the three forces and three moments together with the node's
        /// converted location.
        /// </summary>
        public static PointLoadRenderData GetPointLoadRenderData(this INode node, string loadCaseName)
        {
            var assignment = DefinitionsHelper.FindPointLoad(node, loadCaseName);

            if (assignment != null && !DefinitionsHelper.IsEmpty(assignment))
            {
                return new PointLoadRenderData()
                {
                    Position = Converter.ConvertD3D(node.Location),
                    Px = assignment.Px,
                    Py = assignment.Py,
                    Pz = assignment.Pz,
                    Mx = assignment.Mx,
                    My = assignment.My,
                    Mz = assignment.Mz
                };
            }

            return null;
        }

        /// <summary>
        /// Only a uniform line load is looked up. Returns null when it is absent or empty;
        /// otherwise copies both end points and the three components.
        /// </summary>
        public static LineLoadRenderData GetLineLoadRenderData(this ILinearObject linearObject, string loadCaseName)
        {
            var assignment = DefinitionsHelper.FindUniformLineLoad(linearObject, loadCaseName);

            if (assignment != null && !DefinitionsHelper.IsEmpty(assignment))
            {
                return new LineLoadRenderData()
                {
                    StartPoint = Converter.ConvertD3D(linearObject.StartPoint),
                    EndPoint = Converter.ConvertD3D(linearObject.EndPoint),
                    Wx = assignment.Wx,
                    Wy = assignment.Wy,
                    Wz = assignment.Wz,
                };
            }

            return null;
        }

        /// <summary>
        /// Returns null before any lookup when the shape has no mesh vertices. Only a non-empty
        /// uniform load yields data. Any linear load found for the same case sets
        /// ShouldShiftArrows, even an empty one, since only null is tested.
        /// </summary>
        public static UniformAreaLoadRenderData GetUniformAreaLoadRenderData(this Plate plate, ShapeGeometry shapeGeometry, string loadCaseName)
        {
            if (!shapeGeometry.Mesh.Vertices.Any())
            {
                return null;
            }

            var uniformLoad = DefinitionsHelper.FindUniformAreaLoad(plate, loadCaseName);
            var linearLoad = DefinitionsHelper.FindLinearAreaLoad(plate, loadCaseName);

            if (uniformLoad != null && !DefinitionsHelper.IsEmpty(uniformLoad))
            {
                // The render mesh pairs the vertex list from EyeshotHelper.Clone with the shape's
                // triangle array.
                var mesh = new devDept.Eyeshot.Entities.Mesh(EyeshotHelper.Clone(shapeGeometry.Mesh.Vertices), shapeGeometry.Mesh.Triangles);
                mesh.Regen(0d);
                EyeshotGeometry.ValidateMeshNormals(mesh, -1);

                var boundingBox = new BoundingBoxData(plate.GetPolygonsPoints());
                var renderData = new UniformAreaLoadRenderData()
                {
                    BoundingBoxData = boundingBox,
                    IsInsideShape = point => shapeGeometry.EffectiveShapes.Any(shape => shape.ContainsPoint(Converter.ConvertI2D(point))),
                    OriginalMesh = mesh,
                    ShouldShiftArrows = linearLoad != null,
                    Wx = uniformLoad.Wx,
                    Wy = uniformLoad.Wy,
                    Wz = uniformLoad.Wz,
                };

                return renderData;
            }

            return null;
        }

        /// <summary>
        /// Shared by every GetMaxAreaLoadWz call for the life of the type.
        /// </summary>
        private static readonly LinearAreaLoadCalculator Calculator = new LinearAreaLoadCalculator();

        /// <summary>
        /// Copies the top and bottom Y and the three components at each end into the calculator's
        /// data type.
        /// </summary>
        public static LinearAreaLoadData ToLinearAreaLoadData(this ILinearAreaLoadAssignment assignment)
        {
            var data = new LinearAreaLoadData()
            {
                TopY = assignment.TopY,
                BottomY = assignment.BottomY,
                TopWx = assignment.TopWx,
                TopWy = assignment.TopWy,
                TopWz = assignment.TopWz,
                BottomWx = assignment.BottomWx,
                BottomWy = assignment.BottomWy,
                BottomWz = assignment.BottomWz
            };

            return data;
        }

        /// <summary>
        /// Mirrors the uniform builder: only a non-empty linear load yields data. With
        /// includeUniformLoad false, no uniform lookup runs, so ShouldShiftArrows is false and
        /// UniformAreaLoadWzValue is 0. When true, any uniform load found shifts the arrows and
        /// supplies its Wz, whether empty or not.
        /// </summary>
        public static LinearAreaLoadRenderData GetLinearAreaLoadRenderData(this Plate plate, ShapeGeometry shapeGeometry, string loadCaseName, bool includeUniformLoad)
        {
            if (!shapeGeometry.Mesh.Vertices.Any())
            {
                return null;
            }

            var uniformLoad = includeUniformLoad ? DefinitionsHelper.FindUniformAreaLoad(plate, loadCaseName) : null;
            var linearLoad = DefinitionsHelper.FindLinearAreaLoad(plate, loadCaseName);

            if (linearLoad != null && !DefinitionsHelper.IsEmpty(linearLoad))
            {
                var mesh = new devDept.Eyeshot.Entities.Mesh(EyeshotHelper.Clone(shapeGeometry.Mesh.Vertices), shapeGeometry.Mesh.Triangles);
                mesh.Regen(0d);
                EyeshotGeometry.ValidateMeshNormals(mesh, -1);

                var boundingBox = new BoundingBoxData(plate.GetPolygonsPoints());
                var loadData = linearLoad.ToLinearAreaLoadData();
                var renderData = new LinearAreaLoadRenderData()
                {
                    LinearAreaLoad = loadData,
                    BoundingBoxData = boundingBox,
                    IsInsideShape = point => shapeGeometry.EffectiveShapes.Any(shape => shape.ContainsPoint(Converter.ConvertI2D(point))),
                    OriginalMesh = mesh,
                    ShouldShiftArrows = uniformLoad != null,
                    UniformAreaLoadWzValue = uniformLoad?.Wz ?? 0
                };

                return renderData;
            }

            return null;
        }

        /// <summary>
        /// Returns the largest absolute Wz over all plates, which is never negative and is 0 for an
        /// empty sequence. For each plate it compares the uniform |Wz| with the linear |Wz|, which
        /// is evaluated only at the bounding box's MaxY and MinY. For example, uniform -2 and
        /// linear 5 at the top and -7 at the bottom give 7.
        /// </summary>
        public static double GetMaxAreaLoadWz(this IEnumerable<Plate> plates, string loadCaseName)
        {
            var maxWz = 0d;

            foreach (var plate in plates)
            {
                var linearLoad = DefinitionsHelper.FindLinearAreaLoad(plate, loadCaseName);
                var uniformLoad = DefinitionsHelper.FindUniformAreaLoad(plate, loadCaseName);

                var uniformWz = 0d;
                if (uniformLoad != null)
                {
                    uniformWz = Math.Max(uniformWz, Math.Abs(uniformLoad.Wz));
                }

                var linearWz = 0d;
                // Unlike the uniform load above, a linear load counts only if IsAssignmentValid
                // accepts it.
                if (linearLoad != null && LinearAreaLoadHelper.IsAssignmentValid(linearLoad))
                {
                    var loadData = linearLoad.ToLinearAreaLoadData();
                    var boundingBox = new BoundingBoxData(plate.GetPolygonsPoints());

                    var topWz = Calculator.Calculate(loadData, boundingBox.MaxY).Wz;
                    var bottomWz = Calculator.Calculate(loadData, boundingBox.MinY).Wz;
                    var plateLinearWz = Math.Max(Math.Abs(topWz), Math.Abs(bottomWz));
                    linearWz = Math.Max(linearWz, plateLinearWz);
                }

                var plateWz = Math.Max(uniformWz, linearWz);
                maxWz = Math.Max(maxWz, plateWz);
            }

            return maxWz;
        }
    }
}
