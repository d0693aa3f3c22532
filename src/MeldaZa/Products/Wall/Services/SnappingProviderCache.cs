/*
 * Builds and holds the points and lines that wall-model snapping draws on: vertices, midpoints,
 * centroids, nodes, structural-grid crossings, intersections between shapes, stiffeners and grids,
 * and extended snap lines with their mutual intersections. UpdateFromModel is the main entry: it
 * refreshes a padded model bounding box, turns grid lines into segments, then refills each cache
 * in a fixed order and ends by rebuilding the extended lines and their intersections. Most point
 * lists are sorted with the base PointComparer and stripped of exactly equal points after filling.
 * Temporary points and temporary extended lines come from callers and join the intersections on
 * the next UpdateExtendedIntersections. Pile and column geometry on node points carries from one
 * update to the next through a map keyed by node model.
 */
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using EditorSupport;
using GeometryCalculations;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using PolygonType = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.PolygonType;

namespace MeldaZa.Products.Wall.Services
{
    /// <summary>
    /// Every public list property returns the live backing list, so a caller that adds to or clears
    /// one through the property changes the cache itself.
    /// </summary>
    internal sealed class SnappingProviderCache : EyeshotSnappingCacheBase, IIntersectionCollections
    {
        /// <summary>
        /// Threshold on extended-line counts: shape lines fall back to vertices only above twice
        /// this value (40,000), stiffener lines fall back to endpoints only above it (20,000).
        /// </summary>
        private const int ExtendedLinesLimit = 20 * 1000;

        private readonly ISettingsManager settings;

        private readonly ExtendedSnapLinesIntersections allExtendedIntersections;

        /// <summary>
        /// Maps each node model to the NodePoint built for it on the last UpdateNodes call, so pile
        /// and column geometry set on that point can be copied onto the new point for the same
        /// node; the whole map is replaced on every call.
        /// </summary>
        private readonly Dictionary<NodeModel, NodePoint> nodePointsCacheToConsiderNewPiles
                                               = new Dictionary<NodeModel, NodePoint>();

        /// <summary>
        /// Padded model box that bounds the extended-line intersection search; the -10..10 default
        /// holds only until UpdateFromModel first runs.
        /// </summary>
        private EyeshotBoundingBoxDataLight bb = new EyeshotBoundingBoxDataLight(-10, 10, -10, 10);

        private readonly List<Point3D> shapeToDrawingGridIntersections = new List<Point3D>();

        private readonly List<Point3D> structuralGridToDrawingGridIntersections
            = new List<Point3D>();

        private readonly List<Point3D> shapeToShapeIntersections = new List<Point3D>();

        private readonly List<Point3D> shapeToStructuralGridIntersections
            = new List<Point3D>();

        private readonly List<Point3D> temporaryPoints = new List<Point3D>();

        private readonly List<Point3D> centroids = new List<Point3D>();

        private readonly List<Point3D> nodes = new List<Point3D>();

        private readonly List<Point3D> midpoints = new List<Point3D>();

        private readonly List<Point3D> shapes = new List<Point3D>();

        private readonly List<Point3D> linearObjects = new List<Point3D>();

        private readonly List<Point3D> structuralGrid = new List<Point3D>();

        /// <summary>
        /// Not readonly and has a setter; UpdateNodes clears and refills whichever list is assigned
        /// at the time.
        /// </summary>
        private List<NodePoint> nodePoints = new List<NodePoint>();

        private readonly List<Point3D> stiffenersDrawingGridIntersections = new List<Point3D>();

        private readonly List<Point3D> stiffenersToStiffenersIntersections = new List<Point3D>();

        private readonly List<Point3D> stiffenersToPlatesIntersections = new List<Point3D>();

        private readonly List<Point3D> stiffenersStructuralGridIntersections = new List<Point3D>();

        private readonly List<List<Point3D>> shapeEdges = new List<List<Point3D>>();

        private readonly List<List<Point3D>> stiffenerEdges = new List<List<Point3D>>();

        private readonly List<Point3D> linearObjectCentroids = new List<Point3D>();

        private readonly List<ExtendedSnapLineData> shapesExtendedLines = new List<ExtendedSnapLineData>();

        private readonly List<ExtendedSnapLineData> nodesExtendedLines = new List<ExtendedSnapLineData>();

        private readonly List<ExtendedSnapLineData> stiffenerExtendedLines = new List<ExtendedSnapLineData>();

        private readonly List<ExtendedSnapLineData> temporaryExtendedLines = new List<ExtendedSnapLineData>();

        /// <summary>
        /// Intersection sets built from index subsets and ordered largest first; index 0 is
        /// computed from the lines directly and every later set is extracted from its flattened
        /// result.
        /// </summary>
        private readonly List<ExtendedSnapLinesIntersections> extendedIntersectionSubsets = new List<ExtendedSnapLinesIntersections>();

        private readonly List<Point3D> permanentPoints = new List<Point3D>();

        public SnappingProviderCache(ISettingsManager settings)
            : base(20000, 200)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            shapeToDrawingGridIntersections.EnsureTotalCapacity(2500);
            shapeToShapeIntersections.EnsureTotalCapacity(2500);
            shapeToStructuralGridIntersections.EnsureTotalCapacity(2500);
            structuralGridToDrawingGridIntersections.EnsureTotalCapacity(2500);

            // Each subset of the four indices becomes one intersection set; sorting by descending
            // count puts the subset with the most members at index 0, which serves as the full
            // set.
            var d = new List<int> {2, 0, 1, 3}.Subsets();
            var subsets = d
                          .OrderByDescending(q => q.Count)
                          .Select(q => new ExtendedSnapLinesIntersections(ExtendedSnapLineTypes.AllInMask, q));
            extendedIntersectionSubsets.AddRange(subsets);

            allExtendedIntersections = extendedIntersectionSubsets[0];

            // Holds one default-constructed point; no method here adds to or removes from this
            // list afterwards.
            permanentPoints.Add(new Point3D());
        }

        public List<Point3D> ShapeToDrawingGridIntersections => shapeToDrawingGridIntersections;

        public List<Point3D> StructuralGridToDrawingGridIntersections => structuralGridToDrawingGridIntersections;

        public List<Point3D> ShapeToShapeIntersections => shapeToShapeIntersections;

        public List<Point3D> ShapeToStructuralGridIntersections => shapeToStructuralGridIntersections;

        public List<Point3D> TemporaryPoints => temporaryPoints;

        public List<Point3D> Centroids => centroids;

        public List<Point3D> Nodes => nodes;

        public List<Point3D> Midpoints => midpoints;

        public List<Point3D> Shapes => shapes;

        public List<Point3D> LinearObjects => linearObjects;

        public List<Point3D> StructuralGrid => structuralGrid;

        public List<NodePoint> NodePoints
        {
            get => nodePoints;
            set => nodePoints = value;
        }

        public List<Point3D> StiffenersDrawingGridIntersections => stiffenersDrawingGridIntersections;

        public List<Point3D> StiffenersToStiffenersIntersections => stiffenersToStiffenersIntersections;

        public List<Point3D> StiffenersToPlatesIntersections => stiffenersToPlatesIntersections;

        public List<Point3D> StiffenersStructuralGridIntersections => stiffenersStructuralGridIntersections;

        public List<List<Point3D>> ShapeEdges => shapeEdges;

        public List<List<Point3D>> StiffenerEdges => stiffenerEdges;

        public List<Point3D> LinearObjectCentroids => linearObjectCentroids;

        public List<ExtendedSnapLineData> ShapesExtendedLines => shapesExtendedLines;

        public List<ExtendedSnapLineData> NodesExtendedLines => nodesExtendedLines;

        public List<ExtendedSnapLineData> StiffenerExtendedLines => stiffenerExtendedLines;

        public List<ExtendedSnapLineData> TemporaryExtendedLines => temporaryExtendedLines;

        public ExtendedSnapLinesIntersections AllExtendedIntersections => allExtendedIntersections;

        public List<ExtendedSnapLinesIntersections> ExtendedIntersectionSubsets => extendedIntersectionSubsets;

        public List<Point3D> PermanentPoints => permanentPoints;

        public void UpdateFromModelArgs(IWallProjectContext context)
        {
            UpdateFromModel(context.Model);
        }

        /// <summary>
        /// Updates this instance to reflect the current state of the model.
        /// </summary>
        public void UpdateFromModel(WallModel model)
        {
            // Refreshed first because both the padded field below and GetGridToGridSegments read
            // this box.
            model.BoundingBox.RefreshBoundingBox();

            bb = new EyeshotBoundingBoxDataLight(model.BoundingBox.ToBoundingBoxData());
            // Pads by half the width twice and half the height twice; a 10 by 4 box gets 5, 5, 2
            // and 2, ending 20 by 8.
            bb.Extend(bb.Width/2, bb.Width/2, bb.Height/2, bb.Height/2);

            // Computed once and shared by the shape and stiffener intersection passes so both test
            // against the same grid segments.
            var gridToGridSegments = GetGridToGridSegments(model);

            UpdateStructuralGrid(model.GridLines);
            UpdateNodes(model.Nodes);
            // Must run before UpdateNodeExtendedLines, which turns the Midpoints filled here into
            // shape extended lines.
            UpdateCaches(model);
            UpdateUsingGridSegments(model, gridToGridSegments);
            UpdateLinearObjects(model);

            UpdateStiffenersIntersections(model, gridToGridSegments);
            UpdateShapeEdges(model);
            // Runs last because it also rebuilds stiffener and shape lines and recomputes
            // intersections inside the padded bb set above.
            UpdateNodeExtendedLines(model);
        }

        public void ClearTemporaryPoints()
        {
            TemporaryPoints.Clear();
        }

        public void SortTemporaryPoints()
        {
            // Same comparer as the other point caches, so temporary points share their ordering.
            TemporaryPoints.Sort(EyeshotSnappingProviderBase.PointComparer);
        }

        /// <summary>
        /// Updates the structural grid.
        /// </summary>
        public void UpdateStructuralGrid(ICollection<GridLineModel> gridModelLines)
        {
            StructuralGrid.Clear();

            // Vertical lines supply X and horizontal lines supply Y; verticals at 0 and 5 with a
            // horizontal at 3 give (0,3) and (5,3).
            var vertical   = gridModelLines.Where(q => !q.IsHorizontal).ToList();
            var horizontal = gridModelLines.Where(q => q.IsHorizontal).ToList();

            // One point per vertical and horizontal pair; if either group is empty the list stays
            // empty.
            StructuralGrid.Capacity = vertical.Count*horizontal.Count + 1;

            foreach (var v in vertical)
            {
                foreach (var h in horizontal)
                {
                    StructuralGrid.Add(new Point3D(v.Location, h.Location, 0));
                }
            }

            StructuralGrid.Sort(EyeshotSnappingProviderBase.PointComparer);
        }

        /// <summary>
        /// Updates the linear objects (beams, etc).
        /// </summary>
        public void UpdateLinearObjects(WallModel model)
        {
            LinearObjects.Clear();
            LinearObjectCentroids.Clear();

            foreach (var l in model.LinearObjects)
            {
                LinearObjects.Add(l.StartPoint.ConvertD3D());
                LinearObjects.Add(l.EndPoint.ConvertD3D());

                // Midpoint of the pair just added: start (0,0) and end (4,2) give (2,1).
                LinearObjectCentroids.Add(LinearObjects[LinearObjects.Count - 2] + Vector3D.Subtract(LinearObjects[LinearObjects.Count - 1], LinearObjects[LinearObjects.Count - 2]) * 0.5);
            }

            // After sorting and removing duplicates, entries no longer line up by index with
            // model.LinearObjects or with each other.
            SortAndRemoveDuplications(LinearObjects);
            SortAndRemoveDuplications(LinearObjectCentroids);
        }

        /// <summary>
        /// Updates the nodes.
        /// </summary>
        public void UpdateNodes(ICollection<NodeModel> nodes)
        {
            Nodes.Clear();
            // Both lists are cleared before refilling, so nodes from a previous model never
            // linger.
            Nodes.EnsureTotalCapacity(nodes.Count);

            NodePoints.Clear();
            NodePoints.EnsureTotalCapacity(nodes.Count);

            //Convert
            Nodes.AddRange(nodes.Select(q => new NodePoint(q)));
            Nodes.Sort(EyeshotSnappingProviderBase.PointComparer);
            // Filled from the sorted Nodes, so NodePoints holds the same instances in the same
            // order.
            NodePoints.AddRange(Nodes.OfType<NodePoint>());

            foreach (var np in NodePoints)
            {
                var potentialPile = np.Node;

                // A node model absent from the last call finds no entry and keeps whatever
                // geometry its new NodePoint starts with.
                nodePointsCacheToConsiderNewPiles.TryGetValue(potentialPile, out var matchingPoint);

                if (matchingPoint != null)
                {
                    np.PileGeometry   = matchingPoint.PileGeometry;
                    np.ColumnGeometry = matchingPoint.ColumnGeometry;
                }
            }

            // Cleared only after copying, then rebuilt from the current points, so the map holds
            // just this call's nodes.
            this.nodePointsCacheToConsiderNewPiles.Clear();
            NodePoints.ForEach(AddNodePointToPileMap);
        }

        /// <summary>
        /// Caches the specified extended lines.
        /// </summary>
        public void UpdateTemporaryExtendedLines(IList<Point3D> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            // Appends without clearing, so lines from earlier calls stay in the list.
            TemporaryExtendedLines.AddRange(points.SelectMany(q => ExtendedSnapLineData.CreateBoth(q, ExtendedSnapLineType.CreatedFromPointsTemporaryPoints)));

            //To draw lines and its midpoints
            for (var i = 1; i < points.Count; i++)
            {
                var start    = points[i - 1];
                var end      = points[i];
                // Halfway point of each consecutive pair: (0,0) and (4,0) give (2,0), which gets
                // its own lines next to the segment line.
                var midpoint = start + (end - start) * 0.5;

                TemporaryExtendedLines.Add(ExtendedSnapLineData.CreateLine(start, end, ExtendedSnapLineType.CreatedFromPointsTemporaryPoints));
                TemporaryExtendedLines.AddRange(ExtendedSnapLineData.CreateBoth(midpoint, ExtendedSnapLineType.CreatedFromPointsTemporaryPoints));
            }

            // Clean runs over the whole list, including lines kept from earlier calls.
            ExtendedLineSnappingHelper.Clean(TemporaryExtendedLines);
        }

        public void UpdateExtendedIntersections()
        {
            // Update all intersections using all lines, then extract subsets
            var all = NodesExtendedLines.Union(StiffenerExtendedLines).Union(ShapesExtendedLines).Union(TemporaryExtendedLines).ToList();

            // Union drops lines that compare equal, so a line present in two source lists is
            // tested once; the search is bounded by the padded bb.
            ExtendedLineSnappingHelper.UpdateIntersections(AllExtendedIntersections, all, all, bb);

            var flat = AllExtendedIntersections.Flatten();

            // Starts at 1 because index 0 is AllExtendedIntersections, the source the others
            // extract from.
            for (var i = 1; i < this.ExtendedIntersectionSubsets.Count; i++)
            {
                var intersections = this.ExtendedIntersectionSubsets[i];
                intersections.ExtractFrom(flat);
            }
        }

        public void ClearDisabledIntersections()
        {
            for (var i = 0; i < this.ExtendedIntersectionSubsets.Count; i++)
            {
                var intersections = this.ExtendedIntersectionSubsets[i];

                // Clears each set whose type mask enables temporary-point lines and leaves the
                // rest; the extended lines themselves are not touched.
                if (intersections.Types.IsEnabled(ExtendedSnapLineType.CreatedFromPointsTemporaryPoints))
                {
                    intersections.Clear();
                }
            }
        }

        private static List<SegmentData> GetGridToGridSegments(WallModel model)
        {
            // Null when the model has no geometry, which makes the method return an empty list and
            // so yields no grid intersections later.
            var intersectionsLimitBB = WallModelHelper.HasAnyGeometry(model) ? model.BoundingBox.ToBoundingBoxData() : null;

            if (intersectionsLimitBB != null)
            {
                var extend = intersectionsLimitBB.Width*0.5;
                var extendH = intersectionsLimitBB.Height*0.5;

                // An X range of 0..10 becomes -5..15, and Y grows the same way by half its height.
                intersectionsLimitBB.EnlargeBy(extend, extend, extendH, extendH);
            }

            return intersectionsLimitBB != null
                       ? model.GridLines
                              .Select(q =>
                                      {
                                          // A horizontal line at Y=3 over X -5..15 becomes the
                                          // segment (-5,3) to (15,3); vertical lines span the Y
                                          // range instead.
                                          var start = q.IsHorizontal ? new Point(intersectionsLimitBB.MinX, q.Location) : new Point(q.Location, intersectionsLimitBB.MinY);
                                          var end = q.IsHorizontal ? new Point(intersectionsLimitBB.MaxX, q.Location) : new Point(q.Location, intersectionsLimitBB.MaxY);
                                          return new SegmentData(start, end);
                                      })
                              .ToList()
                       : new List<SegmentData>();
        }

        private void UpdateShapeExtendedLines(WallModel model)
        {
            ShapesExtendedLines.Clear();

            var helperMidpoints = new List<Point3D>();

            var allLines = new List<ExtendedSnapLineData>();

            //Cache new points
            foreach (var s in model.Shapes)
            {
                // A circle with both center and radius adds its center and the four points one
                // radius away along X and Y, skipping polygon handling.
                if (s.PolygonType == PolygonType.Circle)
                {
                    if (s.CircleCenter.HasValue)
                    {
                        if (s.CircleRadius.HasValue)
                        {
                            var center = s.CircleCenter.Value.ConvertD3D();
                            var radius = s.CircleRadius.Value;

                            helperMidpoints.Add(center);

                            // Clones keep center unchanged; center (1,1) with radius 2 gives
                            // (3,1), (-1,1), (1,3) and (1,-1).
                            var p = (Point3D)center.Clone();
                            p.X += radius;
                            helperMidpoints.Add(p);

                            p = (Point3D)center.Clone();
                            p.X -= radius;
                            helperMidpoints.Add(p);

                            p = (Point3D)center.Clone();
                            p.Y += radius;
                            helperMidpoints.Add(p);

                            p = (Point3D)center.Clone();
                            p.Y -= radius;
                            helperMidpoints.Add(p);

                            // Circles lacking a center or radius fall through to the polygon
                            // handling below.
                            continue;
                        }
                    }
                }

                // Shapes with more than one polygon add no vertices or segment lines here.
                if (s.PolygonsCount == 1)
                {
                    var p = s[0];
                    var current = p.Points3D[0].ConvertD3D();

                    helperMidpoints.Add(current);

                    for (var j = 1; j < p.Points3DCount; j++)
                    {
                        var next = p.Points3D[j].ConvertD3D();
                        // One line per consecutive vertex pair; each vertex except the first is
                        // also recorded for point lines.
                        allLines.Add(ExtendedSnapLineData.CreateLine(current, next, ExtendedSnapLineType.CreatedFromShapes));
                        helperMidpoints.Add(next);
                        current = next;
                    }
                }
            }

            // Duplicate vertices from shared corners are removed before lines are created for
            // them.
            SortAndRemoveDuplications(helperMidpoints);

            helperMidpoints.ForEach(p =>
                                    {
                                        var temp = ExtendedSnapLineData.CreateBoth(p, ExtendedSnapLineType.CreatedFromShapes);
                                        ShapesExtendedLines.AddRange(temp);
                                    });

            // Adds lines through the Midpoints filled by UpdateCaches, which is why that must run
            // first.
            ShapesExtendedLines.AddRange(Midpoints.SelectMany(q => ExtendedSnapLineData.CreateBoth(q, ExtendedSnapLineType.CreatedFromShapes)));

            //Clean already inserted
            ExtendedLineSnappingHelper.Clean(ShapesExtendedLines);

            // Segment lines go in after the first Clean, so that Clean never sees them, and they
            // sit at the front of the list.
            ShapesExtendedLines.InsertRange(0, allLines);

            // Above 20,000 lines the segment lines are cleaned together with the point lines.
            if (ShapesExtendedLines.Count > ExtendedLinesLimit)
            {
                ExtendedLineSnappingHelper.Clean(ShapesExtendedLines);
            }

            // Above 40,000 the list is rebuilt from vertex lines only, dropping the Midpoints
            // lines, then segment lines are put back at the front.
            if (ShapesExtendedLines.Count > ExtendedLinesLimit*2)
            {
                //Still too big, so clean vertices
                ShapesExtendedLines.Clear();

                helperMidpoints.ForEach(p =>
                                        {
                                            var temp = ExtendedSnapLineData.CreateBoth(p, ExtendedSnapLineType.CreatedFromShapes);
                                            ShapesExtendedLines.AddRange(temp);
                                        });

                ExtendedLineSnappingHelper.Clean(ShapesExtendedLines);

                ShapesExtendedLines.InsertRange(0, allLines);
            }

            // Passes the segment lines along, as the stiffener pass does.
            LimitLinesCount(ShapesExtendedLines, allLines);
        }

        private void UpdateNodeExtendedLines(WallModel model)
        {
            NodesExtendedLines.Clear();

            // Two lines through each node point, both tagged as created from nodes.
            NodesExtendedLines.AddRange(model.Nodes.SelectMany(q => ExtendedSnapLineData.CreateBoth(q.Point, ExtendedSnapLineType.CreatedFromNodes)));

            ExtendedLineSnappingHelper.Clean(NodesExtendedLines);

            // Passes null where the shape and stiffener passes give their segment lines.
            LimitLinesCount(NodesExtendedLines, null);

            // Stiffener and shape lines are rebuilt here so all three lists are current before the
            // intersections are computed.
            UpdateStiffenerExtendedLines(model);

            UpdateShapeExtendedLines(model);

            // Reads node, stiffener, shape and temporary lines together, so it must follow the
            // three rebuilds above.
            UpdateExtendedIntersections();
        }

        private void UpdateStiffenerExtendedLines(WallModel model)
        {
            StiffenerExtendedLines.Clear();

            var linearObjectsCount = model.LinearObjects.Count;

            var allLines = new List<ExtendedSnapLineData>();

            for (var j = 0; j < linearObjectsCount; j++)
            {
                var lo = model.LinearObjects[j];
                var midpoint = lo.Center.ConvertD3D();
                var line = ExtendedSnapLineData.CreateLine(lo.StartPoint.ConvertD3D(), lo.EndPoint.ConvertD3D(), ExtendedSnapLineType.CreatedFromLinearObjects);

                allLines.Add(line);
                // Point lines at center, start and end carry the object's horizontal flag; the
                // full segment line goes to allLines.
                StiffenerExtendedLines.Add(ExtendedSnapLineData.Create(midpoint, ExtendedSnapLineType.CreatedFromLinearObjects, DefinitionsHelper.IsHorizontal(lo)));
                StiffenerExtendedLines.Add(ExtendedSnapLineData.Create(lo.StartPoint.ConvertD3D(), ExtendedSnapLineType.CreatedFromLinearObjects, DefinitionsHelper.IsHorizontal(lo)));
                StiffenerExtendedLines.Add(ExtendedSnapLineData.Create(lo.EndPoint.ConvertD3D(), ExtendedSnapLineType.CreatedFromLinearObjects, DefinitionsHelper.IsHorizontal(lo)));
            }

            ExtendedLineSnappingHelper.Clean(StiffenerExtendedLines);

            // Segment lines are inserted after Clean, so that Clean leaves them alone, and they
            // sit at the front.
            StiffenerExtendedLines.InsertRange(0, allLines);

            if (StiffenerExtendedLines.Count > ExtendedLinesLimit)
            {
                ExtendedLineSnappingHelper.Clean(StiffenerExtendedLines);
            }

            // Still over the limit after a second Clean: rebuild from start and end point lines
            // only, dropping the center lines.
            if (StiffenerExtendedLines.Count > ExtendedLinesLimit)
            {
                //Still too big, so keep only the end points
                StiffenerExtendedLines.Clear();
                for (var j = 0; j < linearObjectsCount; j++)
                {
                    var lo = model.LinearObjects[j];
                    StiffenerExtendedLines.Add(ExtendedSnapLineData.Create(lo.StartPoint.ConvertD3D(), ExtendedSnapLineType.CreatedFromLinearObjects, DefinitionsHelper.IsHorizontal(lo)));
                    StiffenerExtendedLines.Add(ExtendedSnapLineData.Create(lo.EndPoint.ConvertD3D(), ExtendedSnapLineType.CreatedFromLinearObjects, DefinitionsHelper.IsHorizontal(lo)));
                }

                ExtendedLineSnappingHelper.Clean(StiffenerExtendedLines);

                StiffenerExtendedLines.InsertRange(0, allLines);
            }

            // Applied to every result, whichever branch above ran.
            LimitLinesCount(StiffenerExtendedLines, allLines);
        }

        private void UpdateShapeEdges(WallModel model)
        {
            ShapeEdges.Clear();
            StiffenerEdges.Clear();

            // One list per shape and one two-point list per linear object, in model order and not
            // sorted.
            ShapeEdges.AddRange(model.Shapes.Select(q => q.GetCentralPointsInContour().Select(c => c.ConvertD3D()).ToList()));
            StiffenerEdges.AddRange(model.LinearObjects.Select(q => new List<Point3D> {q.StartPoint.ConvertD3D(), q.EndPoint.ConvertD3D()}));
        }

        private void UpdateStiffenersIntersections(WallModel model, List<SegmentData> gridLines)
        {
            StiffenersToStiffenersIntersections.Clear();
            StiffenersToPlatesIntersections.Clear();
            StiffenersDrawingGridIntersections.Clear();
            StiffenersStructuralGridIntersections.Clear();

            // Grid positions span the square of this size centered on the origin, not the model
            // box.
            var bbSize = settings.DrawingGridParams.Size;

            // Null when no drawing grid is set.
            var xHintersections = settings.DrawingGrid != null
                                     ? GetIntersectionPositions(-bbSize/2, bbSize/2, settings.DrawingGrid.SpacingX).ToList()
                                     : null;
            var yHintersections = settings.DrawingGrid != null
                                     ? GetIntersectionPositions(-bbSize/2, bbSize/2, settings.DrawingGrid.SpacingY).ToList()
                                     : null;

            foreach (var lo1 in model.LinearObjects)
            {
                //Compute stiffener to stiffener intersections
                foreach (var lo2 in model.LinearObjects)
                {
                    // Only pairs whose IsVertical values differ are tested; each crossing is found
                    // once per order and duplicates go at the end.
                    if (DefinitionsHelper.IsVertical(lo1) == DefinitionsHelper.IsVertical(lo2))
                    {
                        continue;
                    }

                    var intersection = SegmentGeometry.FindIntersection(lo1.StartPoint, lo1.EndPoint, lo2.StartPoint, lo2.EndPoint, true);

                    if (intersection.HasValue)
                    {
                        StiffenersToStiffenersIntersections.Add(intersection.Value.ConvertD3D());
                    }
                }

                //Compute stiffener to plate intersections
                foreach (var shape in model.Shapes)
                {
                    if (shape.PolygonsCount == 1)
                    {
                        var poly  = shape[0];

                        // Tests the edge between each vertex and the one before it, for
                        // single-polygon shapes only.
                        for (var j = 1; j < poly.Points2DCount; j++)
                        {
                            var intersection = SegmentGeometry.FindIntersection(lo1.StartPoint, lo1.EndPoint, poly.Points2D[j], poly.Points2D[j - 1], true);

                            if (intersection.HasValue)
                            {
                                StiffenersToPlatesIntersections.Add(intersection.Value.ConvertD3D());
                            }
                        }
                    }
                }

                //Compute stiffener to structural grid intersections
                foreach (var l in gridLines)
                {
                    var intersection = SegmentGeometry.FindIntersection(lo1.StartPoint, lo1.EndPoint, l.StartPoint, l.EndPoint, true);

                    if (intersection.HasValue)
                    {
                        StiffenersStructuralGridIntersections.Add(intersection.Value.ConvertD3D());
                    }
                }

                //Compute stiffener to drawing grid intersections
                if (settings.DrawingGridParams != null)
                {
                    // A horizontal stiffener crosses vertical drawing-grid lines, so it uses X
                    // positions, and a vertical one uses Y positions.
                    var helper = DefinitionsHelper.IsHorizontal(lo1) ? xHintersections : yHintersections;

                    var coordinate = DefinitionsHelper.GetStartCoordinate(lo1);

                    var minPoint = DefinitionsHelper.GetMinPoint(lo1);
                    var maxPoint = DefinitionsHelper.GetMaxPoint(lo1);

                    var min = DefinitionsHelper.IsHorizontal(lo1) ? minPoint.X : minPoint.Y;
                    var max = DefinitionsHelper.IsHorizontal(lo1) ? maxPoint.X : maxPoint.Y;

                    // Keeps positions within the stiffener's extent: a horizontal one from X=1 to
                    // 7 on grid positions 0, 2, 4, 6, 8 keeps 2, 4 and 6, placed at its start
                    // coordinate.
                    var positions = helper
                                    .Where(q => q >= min && q <= max)
                                    .Select(q =>
                                            {
                                                if (!DefinitionsHelper.IsHorizontal(lo1))
                                                {
                                                    return new Point3D(coordinate, q);
                                                }

                                                return new Point3D(q, coordinate);
                                            });

                    StiffenersDrawingGridIntersections.AddRange(positions);
                }
            }

            // Each result is sorted and stripped of duplicates, which also merges crossings found
            // twice.
            SortAndRemoveDuplications(StiffenersToStiffenersIntersections);
            SortAndRemoveDuplications(StiffenersToPlatesIntersections);
            SortAndRemoveDuplications(StiffenersDrawingGridIntersections);
            SortAndRemoveDuplications(StiffenersStructuralGridIntersections);
        }

        private void SortAndRemoveDuplications(List<Point3D> points)
        {
            // Sorting puts equal points next to each other, so dropping consecutive duplicates
            // removes all of them: [B, A, B] becomes [A, B, B] and then [A, B].
            points.Sort(EyeshotSnappingProviderBase.PointComparer);
            // Uses == on points, so only points that compare exactly equal are merged.
            ListExtensions.RemoveConsecutiveDuplicates(points, (a, b) => a == b);
        }

        private void UpdateCaches(WallModel model)
        {
            Midpoints.Clear();
            Centroids.Clear();
            Shapes.Clear();

            foreach (var s in model.Shapes)
            {
                foreach (var p in s.Polygons)
                {
                    // Circle shapes add no points to Midpoints, only their 2D vertices below.
                    if (s.PolygonType != PolygonType.Circle)
                    {
                        foreach (var seg in p.Segments)
                        {
                            // Adds the point GetIntersectionPoint returns for each segment.
                            Midpoints.Add(seg.GetIntersectionPoint().ConvertD3D());
                        }
                    }

                    // Adds every polygon's 2D vertices, including those of circle shapes.
                    Shapes.AddRange(p.Points2D.Select(c => c.ConvertD3D()));
                }

                var center = s.GetShapeCenter();
                // Shapes without a center add nothing to Centroids.
                if (center.HasValue)
                {
                    Centroids.Add(center.Value.ConvertD3D());
                }
            }

            SortAndRemoveDuplications(Shapes);
            SortAndRemoveDuplications(Midpoints);
            SortAndRemoveDuplications(Centroids);
        }

        private void UpdateUsingGridSegments(WallModel model, List<SegmentData> gridLines)
        {
            ShapeToDrawingGridIntersections.Clear();
            ShapeToShapeIntersections.Clear();
            ShapeToStructuralGridIntersections.Clear();
            StructuralGridToDrawingGridIntersections.Clear();

            //compute grid line intersections
            foreach (var s in model.Shapes)
            {
                // Only single-polygon shapes take part, both as the current shape and as the other
                // shape.
                if (s.Polygons.Count == 1)
                {
                    //Selected shape vs. the rest
                    var seg = s.Polygons[0].Segments;

                    // This local is the polygon's own box and hides the padded bb field within the
                    // loop.
                    var bb = s.Polygons[0].BoundingBoxData;

                    foreach (var other in model.Shapes)
                    {
                        if (other != s)
                        {
                            if (other.Polygons.Count == 1)
                            {
                                // The box check skips segment tests for shapes whose boxes do not
                                // overlap; each pair is visited in both orders and duplicates go
                                // at the end.
                                if (bb.Intersects(other.Polygons[0].BoundingBoxData))
                                {
                                    var segOther = other.Polygons[0].Segments;
                                    seg.ForEach(segment => GetSegmentToSegmentsIntersections(ShapeToShapeIntersections, segment, segOther));
                                }
                            }
                        }
                    }

                    foreach (var l in gridLines)
                    {
                        GetSegmentToSegmentsIntersections(ShapeToStructuralGridIntersections, l, seg);
                    }

                    // Drawing-grid crossings are limited to grid lines within this polygon's box.
                    UpdateShapeToDrawingGridIntersections(ShapeToDrawingGridIntersections, seg, bb);
                }
            }

            // Not clipped to the model; these come from the full drawing-grid extent.
            StructuralGridToDrawingGridIntersections.AddRange(GetStructuralGridToDrawingGridIntersections(model));

            SortAndRemoveDuplications(ShapeToDrawingGridIntersections);
            SortAndRemoveDuplications(ShapeToShapeIntersections);
            SortAndRemoveDuplications(ShapeToStructuralGridIntersections);
            SortAndRemoveDuplications(StructuralGridToDrawingGridIntersections);
        }

        private void UpdateShapeToDrawingGridIntersections(List<Point3D> results, List<SegmentData> shapeSegments, BoundingBoxData bb)
        {
            var minX = bb.MinX;
            var maxX = bb.MaxX;

            var maxY = bb.MaxY;
            var minY = bb.MinY;

            var xHintersections = GetIntersectionPositions(minX, maxX, settings.DrawingGrid.SpacingX);
            var yHintersections = GetIntersectionPositions(minY, maxY, settings.DrawingGrid.SpacingY);

            // Each grid line overshoots the box by 1 on both ends, so shape edges lying on the box
            // border still cross it.
            var vForIntersections = xHintersections.Select(q => new SegmentData(new Point(q, minY - 1), new Point(q, maxY + 1)));
            var hForIntersections = yHintersections.Select(q => new SegmentData(new Point(minX - 1, q), new Point(maxX + 1, q)));

            // At most 10,000 lines per direction, so a fine spacing over a large box yields no
            // more than 20,000 lines.
            var vAndHDrawingGridLines = vForIntersections
                                        .Take(10000)
                                        .Concat(hForIntersections.Take(10000))
                                        .ToList();

            CollectionExtensions2.ForEach(vAndHDrawingGridLines, q => GetSegmentToSegmentsIntersections(results, q, shapeSegments));
        }

        private IEnumerable<Point3D> GetStructuralGridToDrawingGridIntersections(WallModel model)
        {
            var res = new List<Point3D>();

            // Without drawing-grid parameters there are no positions, so the result is empty.
            if (settings.DrawingGridParams == null)
            {
                return res;
            }

            var bbSize = settings.DrawingGridParams.Size;

            var xHintersections = GetIntersectionPositions(-bbSize/2, bbSize/2, settings.DrawingGrid.SpacingX).ToList();
            var yHintersections = GetIntersectionPositions(-bbSize/2, bbSize/2, settings.DrawingGrid.SpacingY).ToList();

            foreach (var l in model.GridLines)
            {
                // A horizontal grid line at Y=3 with X positions -2, 0 and 2 gives (-2,3), (0,3)
                // and (2,3); a vertical one uses Y positions at its X.
                var helper = l.IsHorizontal ? xHintersections : yHintersections;

                var positions = helper.Select(q =>
                                              {
                                                  if (!l.IsHorizontal)
                                                  {
                                                      return new Point3D(l.Location, q);
                                                  }

                                                  return new Point3D(q, l.Location);
                                              });

                res.AddRange(positions);
            }

            return res;
        }

        private void AddNodePointToPileMap(NodePoint nodePoint)
        {
            // Indexer assignment, so a node model seen twice keeps the later point.
            nodePointsCacheToConsiderNewPiles[nodePoint.Node] = nodePoint;
        }
    }
}
