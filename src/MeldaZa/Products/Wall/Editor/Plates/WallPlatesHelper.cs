/*
 * Provides the wall editor's helpers for slab shapes: building outline points (circles
 * approximated by regular polygons), previewing moved outlines, drawing them in highlight colours,
 * hit-testing a segment against a shape, moving and removing shapes, and changing the stacking
 * order of Solid plates. Outline drawing goes through private_Draw3DPlanePolyline, which is
 * sometimes preceded by the translucent fill in DrawOnSlab. Edits to the model's Shapes collection
 * run inside editorService.RunUndoableAction. The order moves act on the first selected slab and
 * end with ChangeOrderShape, which rebuilds geometry before redrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using CustomEntities;
using devDept.Graphics;
using EditorSupport;
using GeometryCalculations;
using Helpers;
using Microsoft.SqlServer.Types;
using NetTopologySuite.Geometries;
using Palettes;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Services;
using Color = System.Drawing.Color;
using DataPoint3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;
using InfrastructurePolygonType = MeldaZa.CoreAssets.Infrastructure.PolygonType;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point3D = devDept.Geometry.Point3D;
using ShapeType = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.ShapeType;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    internal static partial class WallPlatesHelper
    {
        /// <summary>
        /// Only Solid shapes are compared; the first Solid one becomes the reference and each later
        /// Solid shape must be equivalent to it. An empty collection, one with no Solid shapes, or
        /// one with a single Solid shape returns true. With Solid shapes A, B and C, both B and C
        /// are compared against A, never against each other.
        /// </summary>
        public static bool HasUniformPlateAssignments(IReadOnlyCollection<ShapeModel> shapes)
        {
            ShapeModel deltaRoot = null;

            foreach (ShapeModel shape in shapes)
            {
                if (shape.Assignments.PlateType != ShapeType.Solid) continue;

                if (deltaRoot == null)
                {
                    deltaRoot = shape;
                    continue;
                }

                if (!shape.Assignments.IsEquivalentTo(deltaRoot.Assignments)) return false;
            }

            return true;
        }

        public static void ResetWallRendering(IRenderTarget renderTarget)
        {
            // Render data is updated before drawing, so the draw uses the current state.
            renderTarget.UpdateAll();
            renderTarget.DrawAll();
        }

        /// <summary>
        /// Circles become a regular polygon with the settings' rendering point count, but only when
        /// both the radius and the centre are set. A circle missing either falls back to its stored
        /// points. The offset is added to the new Point3D objects built here, so the shape's own
        /// data is untouched. For example, an offset of (1, 2, 0) moves (3, 4) to (4, 6).
        /// </summary>
        public static List<Point3D> GetShapeOutlinePoints(ISettingsManager settingsManager,
            ShapeModel shapeModel, Point3D point3DOffset = null)
        {
            List<Point3D> points = new List<Point3D>();
            if(shapeModel.PolygonType == PolygonType.Circle && shapeModel.CircleRadius != null && shapeModel.CircleCenter != null) 
            {
                var circleCenter = new Point3D(shapeModel.CircleCenter.Value.X, shapeModel.CircleCenter.Value.Y);
                points = EyeshotHelper.ConstructRegularPolygon(circleCenter, shapeModel.CircleRadius.Value, settingsManager.NumberOfPointInCircleRendering, 0, false);
            }
            else
            {
                points.AddRange(shapeModel.GetPoints().Select(p => new Point3D(p.X, p.Y)));
            }
            
            if (point3DOffset != null)
            {
                foreach (var point3D in points)
                {
                    point3D.X += point3DOffset.X;
                    point3D.Y += point3DOffset.Y;
                    point3D.Z += point3DOffset.Z;
                }
            }

            return points;
        }

        /// <summary>
        /// The input is materialised once because it is used twice. The fill is drawn first, so the
        /// outline lies on top of it.
        /// </summary>
        public static void RenderPlateOutlines(IEnumerable<Point3D> points, EditorContext2 editorContext, HighlightMode highlightMode, ShapeType shapeType)
        {
            Point3D[] pointsA = points as Point3D[] ?? points.ToArray();
            // The translucent fill is added only when the camera is in its default position and
            // the mode is Support or Highlighted. The closed outline is always drawn.
            if (editorContext.Editor.IsCameraInDefaultPosition() && (highlightMode == HighlightMode.Support || highlightMode == HighlightMode.Highlighted))
            {
                DrawOnSlab(pointsA, editorContext, highlightMode, shapeType);
            }
            
            private_Draw3DPlanePolyline(pointsA, editorContext, highlightMode, true);
        }

        /// <summary>
        /// Builds the preview outline of a shape during a move. A circle moves whole by moveOffset,
        /// and null is returned if its centre or radius is missing. For other shapes, only the
        /// vertices found in filteredSelectedPointByNearest move. For example, in the square
        /// (0,0),(1,0),(1,1),(0,1) with (1,1) selected and an offset of (0.5,0), only that corner
        /// becomes (1.5,1). The result is then passed through CleanupAfterOffset.
        /// </summary>
        public static IList<Point3D> GetOffsetOutline(ISettingsManager settingsManager, ShapeModel shapeModel,
            IReadOnlyCollection<Point> filteredSelectedPointByNearest, Point moveOffset)
        {
            if (shapeModel.PolygonType == PolygonType.Circle)
            {
                if (shapeModel.CircleCenter.HasValue && shapeModel.CircleRadius.HasValue)
                {
                    Point pointCenter = shapeModel.CircleCenter.Value + moveOffset;

                    List<Point3D> regularPolygon = EyeshotHelper.ConstructRegularPolygon(Converter.ConvertD3D(pointCenter, 0), shapeModel.CircleRadius.Value, settingsManager.NumberOfPointInCircleRendering, 0d, true);
                    return regularPolygon;
                }

                return null;
            }
            else
            {
                var list = shapeModel.GetPoints();
                List<Point3D> polyPoints = list.Select(point => {
                        // Contains matches by Point equality, so a vertex moves only if it equals
                        // a selected point exactly.
                        if (filteredSelectedPointByNearest.Contains(point))
                        {
                            return new Point3D(point.X + moveOffset.X, point.Y + moveOffset.Y);
                        }

                        return Converter.ConvertD3D(point, 0);
                    }
                    ).ToList();
                return NtsGeometryHelper.CleanupAfterOffset(polyPoints);
            }
        }

        /// <summary>
        /// Draws the preview of every moved shape and reports whether all of them are valid.
        /// Circles are taken as valid, and other outlines are checked with IsValidPolygon. Shapes
        /// whose outline is null are skipped.
        /// </summary>
        public static bool RefreshPlateOutlines(EditorContext2 editorContext, ICollection<ShapeModel> shapes, IReadOnlyCollection<Point> filteredSelectedPointByNearest, Point moveOffset)
        {
            Dictionary<IList<Point3D>, bool> construct3DPlanVal = new Dictionary<IList<Point3D>, bool>();
            foreach (var shape in shapes)
            {
                IList<Point3D> points = WallPlatesHelper.GetOffsetOutline(editorContext.Settings, shape,
                    filteredSelectedPointByNearest, moveOffset);
                if (points != null)
                {
                    var isCorrect = true;
                    if(shape.PolygonType != PolygonType.Circle)
                    { 
                        isCorrect = WallModelHelper.IsValidPolygon(points);
                    }

                    construct3DPlanVal[points] = isCorrect;
                }
            }

            // One invalid outline turns every preview to Error colour, so all of them are drawn in
            // the same colour. An empty shape set gives true and draws nothing.
            bool isOk = construct3DPlanVal.All(pair => pair.Value);
            var highlightMode = isOk ? HighlightMode.New : HighlightMode.Error;

            CollectionExtensions2.ForEach(construct3DPlanVal, pair =>
            {
                WallPlatesHelper.RenderPlateOutlines(pair.Key, editorContext, highlightMode, ShapeType.Solid);
            });

            return isOk;
        }

        /// <summary>
        /// The removal, the order shift, the selection reset and the snapping refresh all run as
        /// one undoable action. An empty list returns before any action is recorded.
        /// </summary>
        public static void RemoveShapes(EditorContext2 editorContext, EditorService editorService, List<ShapeModel> shapes)
        {
            if (!shapes.Any()) return;

            // This query is deferred. The orders are read from the passed list when
            // ShiftShapeOrders enumerates them, which happens after the shapes have left the
            // model.
            IEnumerable<int> removedOrders = shapes.Select(shape => shape.Assignments.Order);
            editorService.RunUndoableAction(() =>
            {
                ListExtensions.RemoveMatching<ShapeModel, ShapeModel>(editorContext.ProjectContext.Model.Shapes, shapes);
                editorContext.ProjectContext.Model.ShiftShapeOrders(removedOrders);
                editorContext.Selection.Slabs.ClearSelection();
                // The snapping cache is rebuilt from the model, so removed shapes no longer offer
                // snap points.
                editorContext.Snapping.Cache.UpdateFromModelArgs(editorContext.ProjectContext);
            });
        }

        /// <summary>
        /// Draws an open polyline in Support colour: the last point is not joined back to the
        /// first.
        /// </summary>
        public static void DrawPointsWireframe(IEnumerable<Point3D> points, EditorContext2 editorContext)
        {
            Point3D[] pointsArray = points as Point3D[] ?? points.ToArray();
            private_Draw3DPlanePolyline(pointsArray, editorContext, HighlightMode.Support, false);
        }

        /// <summary>
        /// The segment from point to point2 first has to intersect the shape, or the result is
        /// false. If both ends lie on outer boundary segments, the result is true. An end counts as
        /// interior only when it is strictly inside the outer polygon, outside every other polygon,
        /// and not an outer vertex. If the segment intersects but neither end is interior, the
        /// result is true. With one interior end and the other end outside and off the boundary,
        /// neither fallback check passes, so the result is false.
        /// </summary>
        public static bool IsSegmentInsideShape(ShapeModel shape, Point point, Point point2)
        {
            LineString selectedLineString = new LineString(new[]
            {
                new Coordinate(point.X, point.Y), 
                new Coordinate(point2.X, point2.Y)
            });

            Polygon shapePolygon = NtsGeometryConverter.Convert(shape);
            if (!shapePolygon.Intersects(selectedLineString)) return false;

            PolygonData shapeOuterPolygonData = shape.GetPolygon(0);
            bool isOuterPolygonContaining = DoOuterPolygonHaveAnyPoints(shapeOuterPolygonData, point) && DoOuterPolygonHaveAnyPoints(shapeOuterPolygonData, point2);
            if (isOuterPolygonContaining) return true;

            // Outer vertices are excluded by exact equality, so an end lying on a vertex is
            // treated as not interior.
            HashSet<Point> outerPolygonPoints = Enumerable.ToHashSet(shape.GetPolygon(0).Points2D);
            bool isSelectedPointOnlyTouchesShapePolygonBoundOnly = IsPointInPolygon(shape, point) &&
                                                                   !outerPolygonPoints.Contains(point) ||
                                                                   IsPointInPolygon(shape, point2) && !outerPolygonPoints.Contains(point2);

            if (!isSelectedPointOnlyTouchesShapePolygonBoundOnly) return true;

            // The two checks below return true when one end is not interior and the other end lies
            // on the outer boundary.
            if (!IsPointInPolygon(shape, point) || outerPolygonPoints.Contains(point))
            {
                // located only out from shape
                if (DoOuterPolygonHaveAnyPoints(shapeOuterPolygonData, point2))
                {
                    return true;
                }
            }

            if (!IsPointInPolygon(shape, point2) || outerPolygonPoints.Contains(point2))
            {
                // located only out from shape
                if (DoOuterPolygonHaveAnyPoints(shapeOuterPolygonData, point))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws the outline edges in screen space, with the colour chosen by the highlight mode.
        /// Any mode not listed here, such as Error, falls through to ErrorColor. The Highlighted
        /// mode also gets a thicker line.
        /// </summary>
        private static void private_Draw3DPlanePolyline(Point3D[] pointsArray, EditorContext2 editorContext, HighlightMode highlightMode, bool shouldClosed = true)
        {
            WallEditor wallEditor = editorContext.Editor;
            RenderContextBase renderContext = wallEditor.renderContext;
            renderContext.SetColorWireframe(
                highlightMode == HighlightMode.New
                    ? DrawingConstants.NewColor
                    : highlightMode == HighlightMode.Selected
                        ? DrawingConstants.SelectedColor
                        : highlightMode == HighlightMode.Highlighted
                            ? DrawingConstants.HighlightedColor
                            : highlightMode == HighlightMode.Support
                                ? DrawingConstants.SupportColor
                                : DrawingConstants.ErrorColor,
                false);
            renderContext.SetLineSizeExt(highlightMode == HighlightMode.Highlighted ? DrawingConstants.HighlightedLineSize : DrawingConstants.ContourLineSize);
            // A closed outline of 4 points draws edges 0-1, 1-2, 2-3 and 3-0. An open one skips
            // the last index and draws only 0-1, 1-2 and 2-3. An empty array draws nothing.
            for (int index = 0; index < pointsArray.Length; index++)
            {
                if (!shouldClosed && index == pointsArray.Length - 1) continue;

                renderContext.DrawLine(
                    wallEditor.WorldToScreen(pointsArray[index]),
                    wallEditor.WorldToScreen(pointsArray[index == pointsArray.Length - 1 ? 0 : index + 1]));
            }
        }

        /// <summary>
        /// Fills the slab outline (triangulated) in a see-through colour: the plate colour for
        /// Solid plates, the highlight fill for openings. Nothing is drawn if the outline cannot
        /// be triangulated.
        /// </summary>
        private static void DrawOnSlab(Point3D[] points, EditorContext2 editorContext, HighlightMode highlightMode, ShapeType shapeType)
        {
            // Triangulation works in 2D, so Z values are dropped and the triangles are placed back
            // at Z 0 below.
            if (!devDept.Geometry.Utility.Triangulate(points.Select(p => new devDept.Geometry.Point2D(p.X, p.Y)).ToList(), null, false,
                    out devDept.Geometry.Point2D[] vertices, out devDept.Geometry.IndexTriangle[] triangles))
            {
                return;
            }

            WallEditor wallEditor = editorContext.Editor;
            RenderContextBase renderContext = wallEditor.renderContext;
            // The blend state is pushed here and popped after drawing, so the translucent fill
            // does not leave blending changed for later drawing.
            renderContext.PushBlendState();
            // Solid plates use alpha 150 when highlighted and 90 otherwise; every other shape type
            // uses the highlight fill colour.
            renderContext.SetColorWireframe(shapeType == ShapeType.Solid ? Color.FromArgb(highlightMode == HighlightMode.Highlighted ? 150 : 90, DrawingConstants.PlateColor) : DrawingConstants.HighlightFillColor, false);
            // Each triangle's three vertex indices are flattened into one list of screen points,
            // three per triangle.
            renderContext.DrawTriangles(triangles.SelectMany(t => new[] { t.V1, t.V2, t.V3 })
                .Select(index => wallEditor.WorldToScreen(new Point3D(vertices[index].X, vertices[index].Y, 0))).ToArray());
            renderContext.PopBlendState();
        }

        /// <summary>
        /// Returns true when the point lies on any segment of the given polygon, which is how
        /// boundary contact is detected.
        /// </summary>
        private static bool DoOuterPolygonHaveAnyPoints(PolygonData outerPolygon, Point point)
        {
            return outerPolygon.Segments.Any(segment => SegmentGeometry.IsPointOnLine(segment, point, true));
        }

        private static bool IsPointInPolygon(ShapeModel shape, Point pointToCheck)
        {
            // A shape with no polygons contains nothing.
            if (!shape.Polygons.Any()) return false;

            SqlGeometry point = CreateSqlGeometryPoint(pointToCheck.X, pointToCheck.Y);

            return IsPointInPolygon(shape, point);
        }

        /// <summary>
        /// Polygon 0 is treated as the outer boundary and the others as holes. The point must be
        /// inside the outer polygon and inside no hole. STContains follows the OGC rule that
        /// boundary points are not contained, so a point on any edge counts as outside.
        /// </summary>
        private static bool IsPointInPolygon(ShapeModel shape, SqlGeometry point)
        {
            bool result = shape.GetPolygon(0).SqlGeometry.STContains(point).Value;

            if (shape.PolygonsCount == 1) return result;

            return result && !shape.Polygons.Skip(1).Any(polygon => polygon.SqlGeometry.STContains(point).Value);
        }

        private static SqlGeometry CreateSqlGeometryPoint(double x, double y)
        {
            // A point geometry is built so that it can be tested against the polygons' SqlGeometry
            // with STContains.
            SqlGeometryBuilder builder = new SqlGeometryBuilder();
            builder.SetSrid(0); // Virtual world don't use SRID because not have real coordinate
            CreateSqlPointGeometry(builder, x, y);

            return builder.ConstructedGeometry;
        }

        /// <summary>
        /// The builder needs this exact sequence: begin geometry, begin figure, end figure, end
        /// geometry. ConstructedGeometry is only available after EndGeometry.
        /// </summary>
        private static void CreateSqlPointGeometry(SqlGeometryBuilder builder, double x, double y)
        {
            builder.BeginGeometry(OpenGisGeometryType.Point);
            builder.BeginFigure(x, y);
            builder.EndFigure();
            builder.EndGeometry();
        }

        /// <summary>
        /// Moves a shape's stored geometry in place. A circle gets a new centre, and its polygon is
        /// regenerated from the solver's segment count instead of the rendering point count. For
        /// example, centre (2,3) moved by (1,-1) becomes (3,2). A circle missing its centre or
        /// radius, or a shape with no polygons, is left unchanged.
        /// </summary>
        public static void OffsetShapeByPoint(IWallProjectContext projectContext, Point movePoint, ShapeModel shapeModel)
        {
            if (shapeModel.PolygonType == PolygonType.Circle)
            {
                if (shapeModel.CircleCenter != null && shapeModel.CircleRadius != null)
                {
                    Point pointNew = new Point(
                        shapeModel.CircleCenter.Value.X + movePoint.X, 
                        shapeModel.CircleCenter.Value.Y + movePoint.Y);
                    
                    DataPoint3D point3D = new DataPoint3D(pointNew);
                    var newPoints = GeometryHelper.CreateRegularPolygon3D(point3D, shapeModel.CircleRadius.Value, projectContext.Model.SolverOptions.NumberOfSegmentsInCircle, 0, true);
                    
                    shapeModel.SetCircleCenter(pointNew);
                    shapeModel.SetPolygons(new PolygonData(newPoints, InfrastructurePolygonType.Circle));
                }
            }
            else if (shapeModel.Polygons.Any())
            {
                // Every polygon, holes included, is offset by the same vector so that the shape
                // keeps its form.
                var polygons = shapeModel.Polygons.Select(polygon => polygon.OffsetPolygon(movePoint)).ToList();
                shapeModel.SetPolygons(polygons);
            }
        }

        /// <summary>
        /// Applies the same offset to each shape independently. This runs outside any undoable
        /// action, so recording an undo step is up to the caller.
        /// </summary>
        public static void OffsetAllShapes(EditorContext2 editorContext, ICollection<ShapeModel> shapes, Point movePoint)
        {
            foreach (ShapeModel shape in shapes)
            {
                OffsetShapeByPoint(editorContext.ProjectContext, movePoint, shape);
            }
        }

        /// <summary>
        /// Requires at least one Solid shape and exactly one selected slab that is Solid and not
        /// already at the highest Solid order. With Solid orders 1, 2 and 3, selecting 3 gives
        /// false.
        /// </summary>
        public static bool CanRaiseSelectedPlateOrder(EditorContext2 editorContext)
        {
            if (!editorContext.ProjectContext.Model.Shapes.Any(shape => shape.Assignments.PlateType == ShapeType.Solid)) return false;

            int maxOrder = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).Max(shape => shape.Assignments.Order);
            SlabsSelectionManager slabsSelection = editorContext.Selection.Slabs;
            return slabsSelection.SelectedObjects.Count == 1 &&
                   slabsSelection.SelectedObjects[0].Assignments.PlateType == ShapeType.Solid &&
                   maxOrder != slabsSelection.SelectedObjects[0].Assignments.Order;
        }

        /// <summary>
        /// This mirrors the raise check, using the lowest Solid order instead. With Solid orders 1,
        /// 2 and 3, selecting 1 gives false.
        /// </summary>
        public static bool CanLowerSelectedPlateOrder(EditorContext2 editorContext)
        {
            if (!editorContext.ProjectContext.Model.Shapes.Any(shape => shape.Assignments.PlateType == ShapeType.Solid)) return false;

            int minOrder = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).Min(shape => shape.Assignments.Order);
            SlabsSelectionManager slabsSelection = editorContext.Selection.Slabs;
            return slabsSelection.SelectedObjects.Count == 1 &&
                   slabsSelection.SelectedObjects[0].Assignments.PlateType == ShapeType.Solid &&
                   minOrder != slabsSelection.SelectedObjects[0].Assignments.Order;
        }

        /// <summary>
        /// Moves the selected plate to the top order. Unlike the Solid-only checks, maxOrder and
        /// the shapes above the selection are taken from every shape. With orders 1 to 4 and 2
        /// selected, orders 3 and 4 drop to 2 and 3, and the selection becomes 4. The lambda
        /// returns false when nothing moved.
        /// </summary>
        public static void MoveSelectedPlateToTop(EditorContext2 editorContext, EditorService editorService, IRenderTarget renderTarget)
        {
            editorService.RunUndoableAction(() =>
            {
                int? activeShapeOrder = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault()?.Assignments.Order;

                int maxOrder = editorContext.ProjectContext.Model.Shapes.Max(shape => shape.Assignments.Order);

                // A null selection order makes the > comparison false, so the list is empty and
                // nothing changes.
                List<ShapeModel> shapesToOrderDown = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.Order > activeShapeOrder).ToList();
                if (shapesToOrderDown.Any() && activeShapeOrder != null)
                {
                    // Reduce all order by 1
                    foreach (ShapeModel shapeModel in shapesToOrderDown)
                    {
                        shapeModel.Assignments.Order--;
                    }

                    ShapeModel selectedShape = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                    if (selectedShape != null)
                    {
                        selectedShape.Assignments.Order = maxOrder;
                    }

                    WallPlatesHelper.ChangeOrderShape(editorContext, renderTarget);

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Swaps the selected plate with the Solid shape whose order is exactly one higher. With
        /// the selection at 2 and a Solid shape at 3, that shape becomes 2 and the selection
        /// becomes 3. If no Solid shape sits at exactly order + 1, nothing changes and the lambda
        /// returns false.
        /// </summary>
        public static void MoveSelectedPlateUp(EditorContext2 editorContext, IRenderTarget renderTarget, EditorService editorService)
        {
            editorService.RunUndoableAction(() =>
            {
                int? activeShapeOrder = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault()?.Assignments.Order;

                ShapeModel detailingStairsBelow = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).FirstOrDefault(shape => shape.Assignments.Order == activeShapeOrder + 1);
                if (detailingStairsBelow != null && activeShapeOrder != null)
                {
                    detailingStairsBelow.Assignments.Order = activeShapeOrder.Value;
                    ShapeModel selectedShape = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                    if (selectedShape != null)
                    {
                        selectedShape.Assignments.Order = activeShapeOrder.Value + 1;
                    }

                    WallPlatesHelper.ChangeOrderShape(editorContext, renderTarget);

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Moves the selected plate to the lowest Solid order, raising by one every Solid shape
        /// below it. With Solid orders 1, 2 and 3 and 3 selected, orders 1 and 2 become 2 and 3,
        /// and the selection becomes 1. Non-Solid shapes keep their orders.
        /// </summary>
        public static void MoveSelectedPlateToBottom(EditorContext2 editorContext, IRenderTarget renderTarget, EditorService editorService)
        {
            editorService.RunUndoableAction(() =>
            {
                int? activeShapeOrder = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault()?.Assignments.Order;

                int minOrder = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).Min(shape => shape.Assignments.Order);

                List<ShapeModel> shapeToOrderUp = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).Where(shape => shape.Assignments.Order < activeShapeOrder).ToList();
                if (shapeToOrderUp.Any() && activeShapeOrder != null)
                {
                    // Increase all order by 1
                    foreach (ShapeModel shape in shapeToOrderUp)
                    {
                        shape.Assignments.Order++;
                    }

                    ShapeModel selectedShape = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                    if (selectedShape != null)
                    {
                        selectedShape.Assignments.Order = minOrder;
                    }

                    WallPlatesHelper.ChangeOrderShape(editorContext, renderTarget);

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Swaps the selected plate with the Solid shape one order lower. With the selection at 3
        /// and a Solid shape at 2, they become 3 and 2. A gap in the orders leaves the plates
        /// unchanged and returns false.
        /// </summary>
        public static void MoveSelectedPlateDown(EditorContext2 editorContext, IRenderTarget renderTarget, EditorService editorService)
        {
            editorService.RunUndoableAction(() =>
            {
                int? activeShapeOrder = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault()?.Assignments.Order;

                ShapeModel detailingStairsBelow = editorContext.ProjectContext.Model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid).FirstOrDefault(shape => shape.Assignments.Order == activeShapeOrder - 1);
                if (detailingStairsBelow != null && activeShapeOrder != null)
                {
                    detailingStairsBelow.Assignments.Order = activeShapeOrder.Value;
                    ShapeModel selectedShape = editorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                    if (selectedShape != null)
                    {
                        selectedShape.Assignments.Order = activeShapeOrder.Value - 1;
                    }

                    WallPlatesHelper.ChangeOrderShape(editorContext, renderTarget);

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Geometry is rebuilt before any rendering, so the slab renderer draws the new stacking
        /// order. The update, render, draw and rebuild steps share one render scope.
        /// </summary>
        private static void ChangeOrderShape(EditorContext2 editorContext, IRenderTarget renderTarget)
        {
            editorContext.ModelContext.Geometry.RebuildGeometries();
            using (renderTarget.BeginRenderScope())
            {
                renderTarget.UpdateAll();
                renderTarget.SlabsRenderer.Render();
                renderTarget.DrawAll();
                renderTarget.RebuildAll();
            }
        }
    }
}
