namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools
{
    using System;
    using System.Collections.Generic;
    using devDept.Geometry;
    using GeometryCalculations;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;

    /// <summary>
    /// Snapping primitives shared by the editors' snapping providers: nearest cached point, nearest
    /// point on lines and edges, grid nodes, extended lines and their intersections. All distances
    /// are measured in the XY plane.
    /// </summary>
    public abstract class EyeshotSnappingProviderBase
    {
        /// <summary>
        /// Orders points by X, then Y, then Z (a Point2D counts as Z = 0).
        /// </summary>
        public static readonly IComparer<Point2D> PointComparer = Comparer<Point2D>.Create(ComparePoints);

        /// <summary>
        /// The cached point nearest to the input within radius, or null. The cached instance is
        /// returned, so derived point types survive.
        /// </summary>
        public Point3D PerformSnap(IList<Point3D> points, Point2D point, double radius)
        {
            if (points == null || point == null)
            {
                return null;
            }

            Point3D best = null;
            double bestDistance = radius;

            foreach (Point3D candidate in points)
            {
                double distance = Point2D.Distance(candidate, point);
                if (distance <= bestDistance)
                {
                    best = candidate;
                    bestDistance = distance;
                }
            }

            return best;
        }

        /// <summary>
        /// The nearest point on any of the line segments within snapSpacing, or null; line is the
        /// segment it lies on.
        /// </summary>
        public Point3D PerformSnap(IEnumerable<SnappingLine> lines, Point3D point, double snapSpacing, out SnappingLine line)
        {
            line = null;
            if (lines == null || point == null)
            {
                return null;
            }

            Point3D best = null;
            double bestDistance = snapSpacing;

            foreach (SnappingLine candidate in lines)
            {
                Point3D projected = ClosestPointOnSegment(candidate.StartPoint, candidate.EndPoint, point);
                double distance = Point2D.Distance(projected, point);
                if (distance <= bestDistance)
                {
                    best = projected;
                    bestDistance = distance;
                    line = candidate;
                }
            }

            return best;
        }

        /// <summary>
        /// The nearest node of a grid with the given spacings (nodes at multiples of each spacing),
        /// or null when it is farther than radius or a spacing is not positive.
        /// </summary>
        public Point3D PerformSnap(Point2D point, double spacingX, double spacingY, double radius)
        {
            if (point == null || !(spacingX > 0d) || !(spacingY > 0d))
            {
                return null;
            }

            var node = new Point3D(Math.Round(point.X / spacingX) * spacingX, Math.Round(point.Y / spacingY) * spacingY);
            return Point2D.Distance(node, point) <= radius ? node : null;
        }

        /// <summary>
        /// The nearest point on any edge within radius, or null. Each inner list is a polyline; one
        /// with more than two points is closed back to its first point.
        /// </summary>
        public Point3D PerformSnap(List<List<Point3D>> edges, Point2D point, double radius)
        {
            if (edges == null || point == null)
            {
                return null;
            }

            Point3D best = null;
            double bestDistance = radius;

            foreach (List<Point3D> edge in edges)
            {
                int segments = edge.Count > 2 ? edge.Count : edge.Count - 1;
                for (int i = 0; i < segments; i++)
                {
                    Point3D projected = ClosestPointOnSegment(edge[i], edge[(i + 1) % edge.Count], point);
                    double distance = Point2D.Distance(projected, point);
                    if (distance <= bestDistance)
                    {
                        best = projected;
                        bestDistance = distance;
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// The nearest intersection point within distance, with every line through it, or null.
        /// </summary>
        protected ExtendedSnapResult SnapExtendedIntersections(ExtendedSnapLinesIntersections intersections, Point2D inputPoint, double distance)
        {
            Point3D point = this.PerformSnap(intersections.Points, inputPoint, distance);
            if (point == null)
            {
                return null;
            }

            var result = new ExtendedSnapResult { SnappedPoint = point, InputPoint = inputPoint };
            if (intersections.Intersections.TryGetValue(point, out List<ExtendedSnapLineIntersection> lines))
            {
                foreach (ExtendedSnapLineIntersection line in lines)
                {
                    result.Results.Add(new ExtendedSnapLineResult(line.Line, point));
                }
            }

            return result;
        }

        /// <summary>
        /// The projection onto the nearest extended line within distance, or null.
        /// </summary>
        protected ExtendedSnapLineResult SnapToExtendedLines(List<List<ExtendedSnapLineData>> lines, Point2D inputPoint, double distance)
        {
            ExtendedSnapLineData best = null;
            double bestDistance = distance;

            foreach (List<ExtendedSnapLineData> group in lines)
            {
                foreach (ExtendedSnapLineData line in group)
                {
                    double d = line.DistanceTo(inputPoint);
                    if (d <= bestDistance)
                    {
                        best = line;
                        bestDistance = d;
                    }
                }
            }

            return best == null ? null : new ExtendedSnapLineResult(best, best.Project(inputPoint));
        }

        /// <summary>
        /// The grid line (x = k * spacingX or y = k * spacingY) nearest to the point within
        /// distance, or null. A grid line the point already lies on is skipped: the result is
        /// meant to be crossed with the line the point was snapped onto, and a point on a vertical
        /// grid line can only move along it to a horizontal one, and vice versa.
        /// </summary>
        protected EyeshotGeneralLineEquation FindGridLine(Point3D point, double spacingX, double spacingY, double distance)
        {
            if (point == null)
            {
                return null;
            }

            double bestDistance = distance;
            EyeshotGeneralLineEquation best = null;

            if (spacingX > 0d)
            {
                double x = Math.Round(point.X / spacingX) * spacingX;
                double d = Math.Abs(point.X - x);
                if (d <= bestDistance && !CoordinateComparer.EqualsZero(d))
                {
                    bestDistance = d;
                    best = new EyeshotGeneralLineEquation(new Point2D(x, 0d), new Point2D(x, 1d), false);
                }
            }

            if (spacingY > 0d)
            {
                double y = Math.Round(point.Y / spacingY) * spacingY;
                double d = Math.Abs(point.Y - y);
                if (d <= bestDistance && !CoordinateComparer.EqualsZero(d))
                {
                    best = new EyeshotGeneralLineEquation(new Point2D(0d, y), new Point2D(1d, y), false);
                }
            }

            return best;
        }

        /// <summary>
        /// Snaps a box moved with its reference point startPoint: every corner and the centre is
        /// snapped to extended-line intersections, else to the nearest extended line (refined onto
        /// a grid line when that stays within distance). The smallest shift wins and is applied
        /// to startPoint. Returns null when nothing snaps.
        /// </summary>
        protected ExtendedSnapResult SnapBoundingBox(EyeshotBoundingBoxDataLight boundingBox,
            Point2D startPoint,
            double distance,
            Func<Point2D, double, ExtendedSnapResult> snapToIntersections,
            Func<List<List<ExtendedSnapLineData>>> getLines,
            Func<Point3D, EyeshotGeneralLineEquation> getGridLine)
        {
            if (boundingBox == null || startPoint == null)
            {
                return null;
            }

            var anchors = new List<Point3D>(boundingBox.EnumerateCorners()) { boundingBox.Center };
            List<List<ExtendedSnapLineData>> lines = null;

            ExtendedSnapResult best = null;
            Point2D bestAnchor = null;
            double bestShift = double.MaxValue;

            foreach (Point3D anchor in anchors)
            {
                ExtendedSnapResult candidate = snapToIntersections(anchor, distance);

                if (candidate?.SnappedPoint == null)
                {
                    lines = lines ?? getLines();
                    ExtendedSnapLineResult lineResult = this.SnapToExtendedLines(lines, anchor, distance);
                    if (lineResult == null)
                    {
                        continue;
                    }

                    Point3D snapped = lineResult.SnappedPoint;
                    Point3D onGrid = getGridLine(snapped)?.Intersection3D(lineResult.Line);
                    if (onGrid != null && Point2D.Distance(onGrid, snapped) <= distance)
                    {
                        snapped = onGrid;
                    }

                    candidate = new ExtendedSnapResult { SnappedPoint = snapped };
                    candidate.Results.Add(lineResult);
                }

                double shift = Point2D.Distance(candidate.SnappedPoint, anchor);
                if (shift < bestShift)
                {
                    best = candidate;
                    bestAnchor = anchor;
                    bestShift = shift;
                }
            }

            if (best == null)
            {
                return null;
            }

            best.InputPoint = startPoint;
            best.SnappedPoint = new Point3D(startPoint.X + best.SnappedPoint.X - bestAnchor.X, startPoint.Y + best.SnappedPoint.Y - bestAnchor.Y);
            return best;
        }

        private static Point3D ClosestPointOnSegment(Point3D start, Point3D end, Point2D point)
        {
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double lengthSquared = (dx * dx) + (dy * dy);
            double t = lengthSquared > 0d ? (((point.X - start.X) * dx) + ((point.Y - start.Y) * dy)) / lengthSquared : 0d;
            t = Math.Max(0d, Math.Min(1d, t));
            return new Point3D(start.X + (t * dx), start.Y + (t * dy), start.Z + (t * (end.Z - start.Z)));
        }

        private static int ComparePoints(Point2D a, Point2D b)
        {
            if (ReferenceEquals(a, b))
            {
                return 0;
            }

            if (a is null)
            {
                return -1;
            }

            if (b is null)
            {
                return 1;
            }

            int result = a.X.CompareTo(b.X);
            if (result != 0)
            {
                return result;
            }

            result = a.Y.CompareTo(b.Y);
            if (result != 0)
            {
                return result;
            }

            return ((a as Point3D)?.Z ?? 0d).CompareTo((b as Point3D)?.Z ?? 0d);
        }
    }
}
