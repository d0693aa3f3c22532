/*
 * Finds where the cursor should snap in a wall editor built on Eyeshot, working in world
 * coordinates. Candidate points come from precomputed collections in the IIntersectionCollections
 * cache, gated by the snapping settings, the render options and the requested SnapMode flags.
 * SnapToPoint passes each allowed category through PerformSnap into one SnapPointsCollector and
 * keeps the closest match. SnapPoint2D then weighs that point against extended-line snapping
 * (smart guides), and SnapWithOrtho first narrows candidates to the nearest ortho axis. The radius
 * is recomputed on each call from the current view, so it stays about ten screen pixels at any
 * zoom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Services;
using devDept.Eyeshot;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using EditorSupport;
using GeometryCalculations;

namespace App.Diagrams
{
    internal sealed class WallSnappingProvider : EyeshotSnappingProviderBase
    {
        #region Private members

        /// <summary>
        /// Slot indices in a four-slot SnapItemTypesContainer. GetActiveEnabledExtendedTypes turns
        /// these slots on, and GetLinesCaches maps each one to its cache of extended lines, so the
        /// two must use the same values.
        /// </summary>
        private const int NodeItemType = 0;
        private const int StiffenerItemType = 1;
        private const int ShapesItemType = 2;
        private const int TemporaryItemType = 3;

        /// <summary>
        /// Read on every call rather than copied, so changes to settings take effect at the next
        /// snap.
        /// </summary>
        private readonly ISettingsManager m_settings;
        /// <summary>
        /// Supplies the world-to-screen transforms, the visible world corners and the viewport size
        /// that the tolerance and the hit testing depend on.
        /// </summary>
        private readonly EyeshotEditor m_editor;
        /// <summary>
        /// Precomputed point, intersection and extended-line collections; this class reads them and
        /// never rebuilds them.
        /// </summary>
        private readonly IIntersectionCollections m_cache;

        /// <inheritdoc />
        public WallSnappingProvider(IIntersectionCollections cache, ISettingsManager settings, EyeshotEditor editor)
        {
            m_cache = cache ?? throw new ArgumentNullException(nameof(cache));
            m_settings = settings ?? throw new ArgumentNullException(nameof(settings));
            m_editor = editor ?? throw new ArgumentNullException(nameof(editor));
        }

        /// <summary>
        /// Master switch: most categories, including permanent points, intersections, objects,
        /// centroids and both grids, require it, but temporary points and the snapping grid do not.
        /// </summary>
        private bool ObjectSnappingEnabled => m_settings.SnappingSettings.ObjectSnappingEnabled;

        #endregion

        #region Public methods

        public IIntersectionCollections Cache => m_cache;

        /// <summary>
        /// Converts a fixed pixel radius into world units using FindPixel. Example: 2000 world
        /// units across 1000 px gives 2, 1000 across 800 px gives 1.25; the larger value, 2, times
        /// 10 gives a tolerance of 20. When the view corners are unknown, the bare 10 is returned
        /// as if it were already in world units.
        /// </summary>
        public double GetSnapTolerance()
        {
            const int numberOfSnapPixels = 10;

            var h = FindPixel();
            if (h == null) return numberOfSnapPixels;

            return h.Value * numberOfSnapPixels;
        }

        /// <summary>
        /// Returns a value only when PerformSnap produced a point and the matched line is a
        /// LinearElementSnappingLine; otherwise returns null.
        /// </summary>
        public SnapPointValue SnapToLineItem(IList<LinearElementSnappingLine> lines, Point3D p, double snapSpacing)
        {
            var point3D = PerformSnap(lines, p, snapSpacing, out var line);

            if (!(point3D is null))
            {
                if (line is LinearElementSnappingLine lineInfo)
                {
                    return new SnapPointValue(lineInfo, point3D);
                }
            }

            return null;
        }

        /// <summary>
        /// Hit-tests in screen space, so the clickable band keeps the same pixel size at any zoom.
        /// Despite its name, screenPoint arrives in world coordinates and is converted here.
        /// </summary>
        public LinearObjectModel FindLinearObjectAt(IWallProjectContext boundingBox, Point3D screenPoint)
        {
            if (screenPoint == null || boundingBox == null)
            {
                return null;
            }

            screenPoint = m_editor.WorldToScreen(screenPoint);

            // The stiffener width is used here as a pixel measure: the band extends width / 2 + 1
            // on each side of the line, e.g. width 6 gives a band 8 px wide.
            var width = m_settings.ObjectsSettings.StiffenerWidth;

            // Only vertical and horizontal objects get a hit box; any other orientation yields
            // Rect.Empty and can never be found. When boxes overlap, the first object in model
            // order wins.
            var result = from item in boundingBox.Model.LinearObjects
                let sp = m_editor.WorldToScreen(item.StartPoint.ConvertD3D())
                let ep = m_editor.WorldToScreen(item.EndPoint.ConvertD3D())
                let left = Math.Min(sp.X, ep.X)
                let top = Math.Min(sp.Y, ep.Y)
                let right = Math.Max(sp.X, ep.X)
                let bottom = Math.Max(sp.Y, ep.Y)
                let off = width / 2 + 1
                let r = item.IsVertical()
                    ? new Rect(left - off, top, off * 2d, bottom - top)
                    : item.IsHorizontal()
                        ? new Rect(left, top - off, right - left, off * 2d)
                        : Rect.Empty
                where !r.IsEmpty && r.Contains(screenPoint.X, screenPoint.Y)
                select item;

            return result.FirstOrDefault();
        }

        public IList<Point3D> GetGridPointsInRect(SnapMode snapTypes, RectangleF rectangle)
        {
            // All grid points are projected in one batch. The screen array is read by the same
            // index as StructuralGrid, so both must stay aligned; matches are returned as the
            // original world points, not the screen ones.
            var src = m_editor.WorldToScreen((IList<Point3D>) Cache.StructuralGrid);
            var result = new List<Point3D>(src.Length / 2 + 1);

            for (var index = 0; index < src.Length; index++)
            {
                var point = src[index];
                if (rectangle.Contains((float) point.X, (float) point.Y))
                {
                    result.Add(Cache.StructuralGrid[index]);
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers every candidate point instead of picking one. The same gates as SnapToPoint
        /// decide which collections are included, but the object branch adds nodes, midpoints,
        /// shapes and linear objects whatever the render options are, and the grids and boundaries
        /// are left out. The collector is only passed to IsSnapConditionFulfilled and never
        /// receives points here.
        /// </summary>
        public IEnumerable<Point3D> CollectSnapPoints(Point3D p, WallRenderOptions wallResultRenderOptions, SnapMode drawingSnapTypes)
        {
            var collector = new SnapPointsCollector(p, SnapPointsCollectorMode.ClosestMatch);
            var points = new List<Point3D>();

            // Temporary points are always candidates, regardless of settings or flags.
            points.AddRange(Cache.TemporaryPoints);

            if (ObjectSnappingEnabled)
            {
                points.AddRange(Cache.PermanentPoints);
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Intersection))
            {
                if (m_settings.DrawingGrid.GridEnabled && wallResultRenderOptions.ShowPlates)
                {
                    points.AddRange(Cache.ShapeToDrawingGridIntersections);
                }

                if (m_settings.DrawingGrid.GridEnabled && wallResultRenderOptions.ShowGrid)
                {
                    points.AddRange(Cache.StructuralGridToDrawingGridIntersections);
                }

                if (wallResultRenderOptions.ShowPlates)
                {
                    points.AddRange(Cache.ShapeToShapeIntersections);
                }

                if (wallResultRenderOptions.ShowPlates && wallResultRenderOptions.ShowGrid)
                {
                    points.AddRange(Cache.ShapeToStructuralGridIntersections);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    points.AddRange(Cache.StiffenersToStiffenersIntersections);

                    if (wallResultRenderOptions.ShowPlates)
                    {
                        points.AddRange(Cache.StiffenersToPlatesIntersections);
                    }

                    if (wallResultRenderOptions.ShowGrid)
                    {
                        points.AddRange(Cache.StiffenersStructuralGridIntersections);
                    }

                    if (m_settings.DrawingGrid.GridEnabled)
                    {
                        points.AddRange(Cache.StiffenersDrawingGridIntersections);
                    }
                }

            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Centroid))
            {
                if (wallResultRenderOptions.ShowPlates)
                {
                    points.AddRange(Cache.Centroids);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    points.AddRange(Cache.LinearObjectCentroids);
                }
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Objects))
            {
                // Unlike SnapToPoint, these four collections are added without checking ShowNodes,
                // ShowPlates or ShowStiffeners.
                points.AddRange(Cache.Nodes);
                points.AddRange(Cache.Midpoints);

                points.AddRange(Cache.Shapes);
                points.AddRange(Cache.LinearObjects);
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.StructuralGridIntersections))
            {
                points.AddRange(Cache.StructuralGrid);
            }

            return points;
        }

        /// <summary>
        /// Calls the base bounding-box snap with three callbacks: one for extended intersections,
        /// one for line caches and one for finding a drawing-grid line. The active types are
        /// computed once and captured, so all three see the same set. The grid callback returns
        /// null while the drawing grid is disabled.
        /// </summary>
        public ExtendedSnapResult SnapToBoundingBox(WallRenderOptions wallRenderOptions,
            SnapMode snapTypes,
            EyeshotBoundingBoxDataLight boundingBox,
            Point2D startPoint,
            double distance)
        {
            SnapItemTypesContainer activeEnabledExtendedTypes =
                GetActiveEnabledExtendedTypes(wallRenderOptions, snapTypes);

            return SnapBoundingBox(boundingBox, startPoint, distance,
                (point, d) => SnapToExtendedIntersections(point, d, activeEnabledExtendedTypes),
                () => GetLinesCaches(activeEnabledExtendedTypes),
                point => m_settings.DrawingGrid.GridEnabled
                    ? FindGridLine(point, m_settings.DrawingGrid.SpacingX, m_settings.DrawingGrid.SpacingY, distance)
                    : null);
        }

        /// <summary>
        /// Uses the first precomputed subset whose type set equals the requested set exactly. Its
        /// result, even null, is returned without trying the other subsets. Example: with plates
        /// and stiffeners enabled, only the {Shapes, Stiffener} subset is consulted, not a {Shapes}
        /// one.
        /// </summary>
        public ExtendedSnapResult SnapToExtendedIntersections(Point2D inputPoint,
            double distance,
            SnapItemTypesContainer extendedSnapTypes)
        {
            if (!extendedSnapTypes.AnyEnabled())
            {
                return null;
            }

            foreach (ExtendedSnapLinesIntersections extendedSnapLinesIntersections in Cache.ExtendedIntersectionSubsets)
            {
                if (!extendedSnapLinesIntersections.Types.TypesEqual(extendedSnapTypes))
                {
                    continue;
                }

                ExtendedSnapResult extendedResult =
                    SnapExtendedIntersections(extendedSnapLinesIntersections, inputPoint, distance);

                return extendedResult;
            }


            return null;
        }

        /// <summary>
        /// Steps run in order of precedence: an intersection of two extended lines wins outright;
        /// otherwise the nearest single line is used, then refined onto a drawing-grid line when
        /// one crosses it within distance.
        /// </summary>
        public ExtendedSnapResult SnapToExtendedLinesAt(WallRenderOptions wallResultRenderOptions,
            SnapMode drawingSnapTypes,
            Point2D inputPoint,
            double distance)
        {
            SnapItemTypesContainer activeEnabledExtendedTypes =
                GetActiveEnabledExtendedTypes(wallResultRenderOptions, drawingSnapTypes);

            //First try to snap with intersection of extended lines
            ExtendedSnapResult intersectionSnapResult = SnapToExtendedIntersections(inputPoint, distance, activeEnabledExtendedTypes);
            if (intersectionSnapResult != null)
            {
                return intersectionSnapResult;
            }

            List<List<ExtendedSnapLineData>> snappingLines = GetLinesCaches(activeEnabledExtendedTypes);
            ExtendedSnapLineResult snapResult = SnapToExtendedLines(snappingLines, inputPoint, distance);

            if (snapResult is null)
            {
                return null;
            }

            Point3D snapPoint = snapResult.SnappedPoint;

            //If an extended line is snapped try to snap to the drawing grid intersection
            if (!(snapResult.Line is null) && m_settings.DrawingGrid.GridEnabled && m_settings.SnappingSettings.SnapDrawingGrid)
            {
                EyeshotGeneralLineEquation gridLine = FindGridLine(snapResult.SnappedPoint,
                    m_settings.DrawingGrid.SpacingX, m_settings.DrawingGrid.SpacingY, distance);

                // Crossing the snapped guide with a grid line gives a point that lies on both; it
                // replaces the line snap only if it stays within the same distance.
                Point3D intersection = gridLine?.Intersection3D(snapResult.Line);

                if (intersection != null && intersection.DistanceTo(snapPoint) <= distance)
                {
                    snapPoint = intersection;
                }
            }

            // The result records the line result, the final point (grid-refined or not) and the
            // raw input.
            var extendedResult = new ExtendedSnapResult();
            extendedResult.Results.Add(snapResult);
            extendedResult.SnappedPoint = snapPoint;
            extendedResult.InputPoint = inputPoint;

            return extendedResult;
        }

        /// <summary>
        /// Without active ortho this is a plain SnapPoint2D. With it, the candidates from
        /// CollectSnapPoints are projected onto the ortho axis nearest p. The projection closest to
        /// the constrained cursor position, within the snap radius, is then fully snapped again by
        /// SnapPoint2D.
        /// </summary>
        public ExtendedSnapResult SnapWithOrtho(WallRenderOptions wallResultRenderOptions, SnapMode drawingSnapTypes,
            OrthoController ortoController, Point2D inputPoint)
        {
            if (!ortoController.IsOrthoActive)
            {
                return SnapPoint2D(wallResultRenderOptions, drawingSnapTypes, inputPoint);
            }

            Point3D p = new Point3D(inputPoint.X, inputPoint.Y);
            // A separate point, so the ortho controller can apply its constraints to it while p
            // stays as the raw input for the axis lookup and the fallback.
            var orthoPositionPoint = new Point3D(p.X, p.Y);
            ortoController.ApplyConstraintsOnPosition(orthoPositionPoint);

            IEnumerable<Point3D> points =
                CollectSnapPoints(p, wallResultRenderOptions, drawingSnapTypes);

            Segment3D ray = ortoController.GetNearestAxis(p);
            IEnumerable<Point3D> projectedPoints = points.Select(point => point.ProjectTo(ray));

            double radius = GetSnapTolerance();
            Point3D closestCandidateOnOrthoAxe = projectedPoints.Where(point => point.DistanceTo(orthoPositionPoint) < radius)
                .OrderBy(point => point.DistanceTo(orthoPositionPoint)).FirstOrDefault();

            // If no projected candidate is close enough, the raw point p is snapped, not the
            // constrained position.
            return SnapPoint2D(wallResultRenderOptions, drawingSnapTypes, closestCandidateOnOrthoAxe ?? p);
        }

        /// <summary>
        /// Point snapping runs first; smart guides then run from the already snapped position. The
        /// two are merged, with preference for whichever ends nearer the original input.
        /// </summary>
        public ExtendedSnapResult SnapPoint2D(WallRenderOptions wallResultRenderOptions, SnapMode drawingSnapTypes,
            Point2D point)
        {
            if (point == null)
            {
                return null;
            }

            // The input is cloned because point is reassigned after a point snap, and the distance
            // comparisons below need the original cursor position.
            Point2D inputPoint = (Point2D) point.Clone();

            var result = new ExtendedSnapResult();

            SnapToPointResult snapToPointResult =
                SnapToPoint(wallResultRenderOptions, drawingSnapTypes, point);
            result.SnapToPointResult = snapToPointResult;

            if (snapToPointResult.SnappingPerformed)
            {
                result.SnappedPoint = snapToPointResult.Point;
                point = result.SnappedPoint;
            }

            if (ObjectSnappingEnabled && m_settings.SnappingSettings.SnapSmartGuides)
            {
                ExtendedSnapResult snapLinesResult = SnapToExtendedLinesAt(wallResultRenderOptions,
                    drawingSnapTypes, point, GetSnapTolerance());
                
                // If both snaps produced a point and the guide point lies farther from the input
                // than the point snap, the point-only result is returned and the guide results are
                // dropped.
                if (snapToPointResult?.Point != null)
                {
                    if (snapLinesResult?.SnappedPoint != null &&
                        Point2D.Distance(snapLinesResult.SnappedPoint, inputPoint) >
                        Point2D.Distance(snapToPointResult.Point, inputPoint))
                    {
                        return result;
                    }
                }

                // Compared with the == operator, after the guides were started from the snapped
                // point; true when the guides left that point where it was.
                bool samePointSnapped = snapToPointResult.SnappingPerformed &&
                                        snapToPointResult.Point == snapLinesResult?.SnappedPoint;

                if (snapLinesResult?.SnappedPoint != null)
                {
                    // Guide results replace the point only if no point snap happened, or if the
                    // guides actually report matched lines.
                    if (!snapToPointResult.SnappingPerformed || snapLinesResult.Results.Any())
                    {
                        result.Results.AddRange(snapLinesResult.Results);
                        result.SnappedPoint = snapLinesResult.SnappedPoint;
                    }
                }

                // A single guide that passes through the point already snapped adds nothing, so
                // its result is cleared to avoid reporting it.
                if (samePointSnapped && snapLinesResult?.Results.Count == 1)
                {
                    result.Results.Clear();
                }

                if (result.SnappedPoint == null)
                {
                    result.SnappedPoint = snapLinesResult?.SnappedPoint;
                }
            }

            return result;
        }

        /// <summary>
        /// Snaps to nodes alone, using the current pixel-based tolerance; returns null for null
        /// input or when nothing is within range.
        /// </summary>
        public Point3D SnapToNodes(Point2D point)
        {
            if (point == null)
            {
                return null;
            }

            return PerformSnap(Cache.Nodes, point, GetSnapTolerance());
        }

        /// <summary>
        /// Returns a node only when the snapped NodePoint coincides with the input itself, not
        /// merely within tolerance. Example: with a node at (100,0) and input (103,0), the snap
        /// succeeds but the coordinates differ, so null is returned.
        /// </summary>
        public NodeModel SnapToNodeModel(Point2D point)
        {
            if (point == null)
            {
                return null;
            }

            if (SnapToNodes(point) is NodePoint nodePoint && CoordinateComparer.BasicallyEquals(nodePoint.X, point.X) &&
                CoordinateComparer.BasicallyEquals(nodePoint.Y, point.Y))
            {
                return nodePoint.Node;
            }

            return null;
        }

        /// <summary>
        /// Same as SnapToNodes, but against the structural grid points.
        /// </summary>
        public Point3D SnapToStructuralGrid(Point2D point)
        {
            if (point == null)
            {
                return null;
            }

            return PerformSnap(Cache.StructuralGrid, point, GetSnapTolerance());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lists are added in a fixed order: shapes, stiffeners, nodes, temporary. The outer list
        /// holds references to the cache's own lists.
        /// </summary>
        private List<List<ExtendedSnapLineData>> GetLinesCaches(SnapItemTypesContainer activeEnabledExtendedTypes)
        {
            var snappingLines = new List<List<ExtendedSnapLineData>>(4);

            if (activeEnabledExtendedTypes.IsEnabled(ShapesItemType))
            {
                snappingLines.Add(Cache.ShapesExtendedLines);
            }

            if (activeEnabledExtendedTypes.IsEnabled(StiffenerItemType))
            {
                snappingLines.Add(Cache.StiffenerExtendedLines);
            }

            if (activeEnabledExtendedTypes.IsEnabled(NodeItemType))
            {
                snappingLines.Add(Cache.NodesExtendedLines);
            }

            if (activeEnabledExtendedTypes.IsEnabled(TemporaryItemType))
            {
                snappingLines.Add(Cache.TemporaryExtendedLines);
            }

            return snappingLines;
        }

        /// <summary>
        /// Object-derived guide types need both the ExtendedLines and Objects flags plus the
        /// matching render option. Temporary guides are enabled whenever any exist, even without
        /// those flags. The snapping settings are not checked here.
        /// </summary>
        private SnapItemTypesContainer GetActiveEnabledExtendedTypes(WallRenderOptions wallResultRenderOptions,
            SnapMode snapTypes)
        {
            var types = new SnapItemTypesContainer(4);

            if (snapTypes.HasFlag(SnapMode.ExtendedLines))
            {
                if (wallResultRenderOptions.ShowPlates && snapTypes.HasFlag(SnapMode.Objects))
                {
                    types.Enable(ShapesItemType);
                }

                if (wallResultRenderOptions.ShowStiffeners && snapTypes.HasFlag(SnapMode.Objects))
                {
                    types.Enable(StiffenerItemType);
                }

                if (wallResultRenderOptions.ShowNodes && snapTypes.HasFlag(SnapMode.Objects))
                {
                    types.Enable(NodeItemType);
                }
            }

            if (Cache.TemporaryExtendedLines.Any())
            {
                types.Enable(TemporaryItemType);
            }

            return types;
        }

        /// <summary>
        /// Each allowed category passes its nearest point within the radius to the collector,
        /// tagged with a SnapMode. Because IsSnapConditionFulfilled also checks
        /// collector.ShouldCollect, the order of the blocks matters: once the collector stops
        /// collecting, later categories are skipped unless All is requested.
        /// </summary>
        private SnapToPointResult SnapToPoint(WallRenderOptions wallResultRenderOptions, SnapMode drawingSnapTypes,
            Point2D point)
        {
            var collector = new SnapPointsCollector(new Point3D(point.X, point.Y), SnapPointsCollectorMode.ClosestMatch);
            double radius = GetSnapTolerance();

            collector.Collect(PerformSnap(Cache.TemporaryPoints, point, radius), SnapMode.Temporary);

            if (ObjectSnappingEnabled)
            {
                // Permanent points are tagged as structural-grid intersections, not as a category
                // of their own.
                collector.Collect(PerformSnap(Cache.PermanentPoints, point, radius), SnapMode.StructuralGridIntersections);
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Intersection))
            {
                //Snap Intersection Point
                if (m_settings.DrawingGrid.GridEnabled && wallResultRenderOptions.ShowPlates)
                {
                    collector.Collect(PerformSnap(Cache.ShapeToDrawingGridIntersections, point, radius),
                        SnapMode.Intersection);
                }

                if (m_settings.DrawingGrid.GridEnabled && wallResultRenderOptions.ShowGrid)
                {
                    collector.Collect(PerformSnap(Cache.StructuralGridToDrawingGridIntersections, point, radius),
                        SnapMode.Intersection);
                }

                if (wallResultRenderOptions.ShowPlates)
                {
                    collector.Collect(PerformSnap(Cache.ShapeToShapeIntersections, point, radius),
                        SnapMode.Intersection);
                }

                if (wallResultRenderOptions.ShowPlates && wallResultRenderOptions.ShowGrid)
                {
                    collector.Collect(PerformSnap(Cache.ShapeToStructuralGridIntersections, point, radius),
                        SnapMode.Intersection);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    collector.Collect(PerformSnap(Cache.StiffenersToStiffenersIntersections, point, radius),
                        SnapMode.Intersection);

                    if (wallResultRenderOptions.ShowPlates)
                    {
                        collector.Collect(PerformSnap(Cache.StiffenersToPlatesIntersections, point, radius),
                            SnapMode.Intersection);
                    }

                    if (wallResultRenderOptions.ShowGrid)
                    {
                        collector.Collect(PerformSnap(Cache.StiffenersStructuralGridIntersections, point, radius),
                            SnapMode.Intersection);
                    }

                    if (m_settings.DrawingGrid.GridEnabled)
                    {
                        collector.Collect(PerformSnap(Cache.StiffenersDrawingGridIntersections, point, radius),
                            SnapMode.Intersection);
                    }
                }
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Centroid))
            {
                //Snap Centroid
                if (wallResultRenderOptions.ShowPlates)
                {
                    collector.Collect(PerformSnap(Cache.Centroids, point, radius),
                        SnapMode.Centroid);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    collector.Collect(PerformSnap(Cache.LinearObjectCentroids, point, radius),
                        SnapMode.Centroid);
                }
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Objects))
            {
                //Snap Node Point
                if (wallResultRenderOptions.ShowNodes)
                {
                    collector.Collect(PerformSnap(Cache.Nodes, point, radius),
                        SnapMode.Objects);
                }

                if (wallResultRenderOptions.ShowPlates)
                {
                    collector.Collect(PerformSnap(Cache.Midpoints, point, radius),
                        SnapMode.Objects);

                    collector.Collect(PerformSnap(Cache.Shapes, point, radius),
                        SnapMode.Objects);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    // Stiffener points are tagged StiffenersPoints rather than Objects, though the
                    // Objects condition gates them.
                    collector.Collect(PerformSnap(Cache.LinearObjects, point, radius),
                        SnapMode.StiffenersPoints);
                }
            }

            bool structuralGridSnappingActive = IsSnapConditionFulfilled(collector, wallResultRenderOptions,
                drawingSnapTypes, SnapMode.StructuralGridIntersections);

            if (structuralGridSnappingActive)
            {
                // Snap to structural grid
                collector.Collect(PerformSnap(Cache.StructuralGrid, point, radius), SnapMode.StructuralGridIntersections);
            }

            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.SnappingGrid))
            {
                // Snap to snapping grid
                collector.Collect(
                    PerformSnap(point, m_settings.SnappingSettings.SnapSpacingX, m_settings.SnappingSettings.SnapSpacingY, radius), 
                    SnapMode.SnappingGrid);
            }

            // The drawing grid uses the same overload, with the drawing grid's own spacing.
            if (IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.DrawingGrid))
            {
                // Snap to drawing grid
                collector.Collect(
                    PerformSnap(point, m_settings.DrawingGrid.SpacingX, m_settings.DrawingGrid.SpacingY, radius), 
                    SnapMode.DrawingGrid);
            }

            // If no point was found, try to snap to boundaries (if enabled)
            if (!collector.HasValidResult && IsSnapConditionFulfilled(collector, wallResultRenderOptions, drawingSnapTypes, SnapMode.Objects) && drawingSnapTypes.HasFlag(SnapMode.Boundary))
            {
                // Boundaries are a fallback tried only when nothing else matched. The collector is
                // reset first so that its earlier state does not block or mix with the edge
                // results.
                collector.ResetResults();

                if (wallResultRenderOptions.ShowPlates)
                {
                    collector.Collect(PerformSnap(Cache.ShapeEdges, point, radius), SnapMode.Objects);
                }

                if (wallResultRenderOptions.ShowStiffeners)
                {
                    collector.Collect(PerformSnap(Cache.StiffenerEdges, point, radius), SnapMode.StiffenersPoints);
                }
            }
            
            return collector.RetrieveResult();
        }

        /// <summary>
        /// Returns world units per pixel, taking the larger of the two axes so a radius built from
        /// it spans at least that many pixels in both directions. Returns null when either visible
        /// corner is unavailable.
        /// </summary>
        private double? FindPixel()
        {
            var point1 = m_editor.LowerLeftWorldCoord;
            var point2 = m_editor.UpperRightWorldCoord;

            if (point1 is null || point2 is null)
                return null;

            var width = point2.X - point1.X;
            var height = point2.Y - point1.Y;

            var xPixel = Math.Abs(width) / m_editor.ActualWidth;
            var yPixel = Math.Abs(height) / m_editor.ActualHeight;

            return Math.Max(xPixel, yPixel);
        }


        /// <summary>
        /// Builds a SnapMode mask from the snapping settings. SnappingGrid is always included; each
        /// other flag follows its own setting.
        /// </summary>
        private SnapMode SnapTypeFromSettings()
        {
            var settings = m_settings.SnappingSettings;
            var flags = SnapMode.SnappingGrid;

            if (settings.SnapStructuralGrid)
            {
                flags |= SnapMode.StructuralGridIntersections;
            }

            if (settings.SnapDrawingGrid)
            {
                flags |= SnapMode.DrawingGrid;
            }

            if (settings.SnapIntersection)
            {
                flags |= SnapMode.Intersection;
            }

            if (settings.SnapObjects)
            {
                flags |= SnapMode.Objects;
            }

            if (settings.SnapObjectsCentroid)
            {
                flags |= SnapMode.Centroid;
            }

            return flags;
        }

        /// <summary>
        /// Decides whether a category may be tried. When snapTypes includes All, every check is
        /// skipped, including the collector state and the settings. Otherwise the collector must
        /// still accept points, the flag must be requested, and the per-mode settings must allow
        /// it.
        /// </summary>
        private bool IsSnapConditionFulfilled(SnapPointsCollector collector, WallRenderOptions wallResultRenderOptions, SnapMode snapTypes, SnapMode current)
        {
            if (snapTypes.HasFlag(SnapMode.All))
            {
                return true;
            }

            if (!collector.ShouldCollect || !snapTypes.HasFlag(current))
            {
                return false;
            }

            switch (current)
            {
                case SnapMode.Objects:
                    return ObjectSnappingEnabled && m_settings.SnappingSettings.SnapObjects;
                case SnapMode.None:
                    return true;
                case SnapMode.StructuralGridIntersections:
                    return ObjectSnappingEnabled && m_settings.SnappingSettings.SnapStructuralGrid && wallResultRenderOptions.ShowGrid;
                case SnapMode.SnappingGrid:
                    // Unlike the other modes, the snapping grid does not depend on the master
                    // object-snapping switch.
                    return m_settings.SnappingSettings.SnappingGridEnabled;
                case SnapMode.DrawingGrid:
                    return ObjectSnappingEnabled && m_settings.SnappingSettings.SnapDrawingGrid && m_settings.DrawingGrid.GridEnabled;
                case SnapMode.Intersection:
                    return ObjectSnappingEnabled && m_settings.SnappingSettings.SnapIntersection;
                case SnapMode.Centroid:
                    return ObjectSnappingEnabled && m_settings.SnappingSettings.SnapObjectsCentroid && wallResultRenderOptions.ShowPlates;
                // Modes without a case here, such as Boundary, Temporary or StiffenersPoints,
                // throw, so callers pass only the modes listed above.
                default:
                    throw new ArgumentOutOfRangeException(nameof(current), current, null);
            }
        }
        #endregion
    }
}
