using System;
using System.Collections.Generic;

using CoreUtilities;

using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;


namespace GeometryCalculations
{
    internal static class SegmentGeometry
    {
        #region Public Methods and Operators

        /// <summary>
        /// Builds one segment per consecutive pair of points, so n points give n - 1 segments, each
        /// ending where the next starts. An empty list and a single point both give an empty list.
        /// </summary>
        public static IList<SegmentData> BuildSegments(IList<Point> points)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{1F9EA8A0-4D01-4A46-9C13-C58F171A544D}");

            List<SegmentData> returnValue = new List<SegmentData>();
            if (points.Count < 1)
            {
                return returnValue;
            }

            // The running start point is carried forward so that neighbouring segments share the
            // exact same Point value at their joint.
            Point startPoint = points[0];
            for (int i = 1; i < points.Count; i++)
            {
                Point endPoint = points[i];
                returnValue.Add(new SegmentData(startPoint, endPoint));

                startPoint = endPoint;
            }

            return returnValue;
        }

        /// <summary>
        /// Checks if the point lies on the segment
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
        public static bool IsPointOnSegment(SegmentData segment, Point point)
        {
            return IsPointOnSegment(segment, point, false);
        }

        /// <summary>
        /// Checks if the point lies on the infinite line through the segment
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
        public static bool IsPointOnLine(SegmentData segment, Point point)
        {
            return IsPointOnLine(segment, point, false);
        }

        /// <summary>
        /// Checks if the point lies on the segment
        /// </summary>
        public static bool IsPointOnSegment(Point startPoint, Point endPoint, Point point)
        {
            return IsPointOnSegment(startPoint, endPoint, point, false);
        }

        /// <summary>
        /// Checks if the point lies on the infinite line through the two points
        /// </summary>
        public static bool IsCollinear(Point startPoint, Point endPoint, Point p, bool useDoubleEpsilon)
        {
            // A zero signed area means the three points are collinear. The tolerance is applied to
            // the area, not to a distance, so a longer segment lets less perpendicular offset
            // through.
            double num = TriangleArea(startPoint, endPoint, p);

            return useDoubleEpsilon ? CoordinateComparer.EqualsZeroWithinDoubleEpsilon(num) : CoordinateComparer.EqualsZero(num);
        }

        /// <summary>
        /// The threshold is compared against the triangle area, which is half of base times height,
        /// and not against the perpendicular distance. For a segment of length 10, a distance
        /// argument of 1 accepts points up to 0.2 off the line.
        /// </summary>
        public static bool IsCollinearWithin(Point startPoint, Point endPoint, Point p, double distance)
        {
            return Math.Abs(TriangleArea(startPoint, endPoint, p)) < distance;
        }

        /// <summary>
        /// Checks if the point lies on the segment
        /// </summary>
        public static bool IsPointOnSegment(Point startPoint, Point endPoint, Point p, bool useDoubleEpsilon)
        {
            double x1 = startPoint.X;
            double y1 = startPoint.Y;
            double x2 = endPoint.X;
            double y2 = endPoint.Y;
            double px = p.X;
            double py = p.Y;

            // This is the same signed area as the three-point overload, with the arguments ordered
            // (start, query, end) to match it.
            double area = TriangleArea(x1, y1, px, py, x2, y2);

            // Collinearity is tested first. The two dot-product checks below then only decide
            // whether the point falls between the endpoints along the line.
            if (useDoubleEpsilon ? CoordinateComparer.EqualsZeroWithinDoubleEpsilon(area) : CoordinateComparer.EqualsZero(area))
            {
                // dp is the projection of (p - start) onto (end - start), scaled by the segment
                // length. A negative value means the point lies before the start. For example,
                // start (0,0), end (4,0) and p (-1,0) give dp = -4.
                double dp = ((px - x1) * (x2 - x1)) + ((py - y1) * (y2 - y1));
                // Values that pass EqualsZeroWithinDoubleEpsilon are not rejected, so a point that sits on the start point
                // within tolerance still counts as on the segment.
                if (dp < 0.0 && !CoordinateComparer.EqualsZeroWithinDoubleEpsilon(dp))
                {
                    return false;
                }

                // l2 is the squared length. dp reaches l2 exactly at the end point, so dp > l2
                // means the point lies past the end. With the example above and p (5,0), dp = 20
                // and l2 = 16.
                double l2 = ((x2 - x1) * (x2 - x1)) + ((y2 - y1) * (y2 - y1));
                // Values that AreEqual treats as equal to l2 are kept, so the end point itself counts
                // as on the segment.
                if (dp > l2 && !CoordinateComparer.AreEqual(dp, l2))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the point lies on the segment
        /// </summary>
        public static bool IsPointOnSegment(SegmentData segment, Point point, bool useDoubleEpsilon)
        {
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{41C55B43-1681-42FE-889E-9CCB2E8D97C5}");

            return IsPointOnSegment(segment.StartPoint, segment.EndPoint, point, useDoubleEpsilon);
        }

        /// <summary>
        /// Checks if the point lies on the infinite line through the segment
        /// </summary>
        public static bool IsPointOnLine(SegmentData segment, Point point, bool useDoubleEpsilon)
        {
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{41C55B43-1681-42FE-889E-9CCB2E8D97C5}");

            return IsCollinear(segment.StartPoint, segment.EndPoint, point, useDoubleEpsilon);
        }

        /// <summary>
        /// Checks if segment 2 lies on the line formed by segment 1 and overlaps it
        /// </summary>
        public static bool SegmentsOverlap(SegmentData segment1, SegmentData segment2, bool useDoubleEpsilon)
        {
            Guard.RequireNotNull(segment1, "segment1", Component.Geometry, "{BB268306-6B01-4E8F-98A5-10E302E6DCF1}");
            Guard.RequireNotNull(segment2, "segment2", Component.Geometry, "{FF804376-481A-4095-B171-90918A8489AE}");

            // Both ends of segment 2 must lie on the line through segment 1 before any overlap
            // test runs, so parallel segments that are offset from each other return false.
            if (IsPointOnLine(segment1, segment2.StartPoint, useDoubleEpsilon) && IsPointOnLine(segment1, segment2.EndPoint, useDoubleEpsilon))
            {
                // Both coordinates must lie strictly between segment 1's endpoints, or the point
                // must lie on segment 1 away from both of its endpoints.
                if (IsStartPointInsideSegment(segment1, segment2) || IsPointStrictlyInsideSegment(segment1, segment2.StartPoint, useDoubleEpsilon))
                {
                    return true;
                }

                if (IsEndPointInsideSegment(segment1, segment2) || IsPointStrictlyInsideSegment(segment1, segment2.EndPoint, useDoubleEpsilon))
                {
                    return true;
                }

                // When the segments share an endpoint, they overlap only if both run away from
                // that point in the same direction. Segments that merely meet end to end point in
                // opposite directions and return false.
                if (CoordinateComparer.AreEqual(segment2.StartPoint.X, segment1.StartPoint.X)
                    && CoordinateComparer.AreEqual(segment2.StartPoint.Y, segment1.StartPoint.Y))
                {
                    /*
                     * Get the directions of segment 1 and 2, normalize them and verify if they are equal
                     */
                    Vector direction1 = segment1.EndPoint - segment1.StartPoint;
                    // Normalizing lets segments of different lengths be compared by direction
                    // alone.
                    Vector direction2 = segment2.EndPoint - segment2.StartPoint;

                    direction1.Normalize();
                    direction2.Normalize();

                    return CoordinateComparer.AreEqual(direction1.X, direction2.X)
                           && CoordinateComparer.AreEqual(direction1.Y, direction2.Y);
                }

                if (CoordinateComparer.AreEqual(segment2.EndPoint.X, segment1.EndPoint.X)
                    && CoordinateComparer.AreEqual(segment2.EndPoint.Y, segment1.EndPoint.Y))
                {
                    // Here the shared point is the end of both segments, so both directions are
                    // taken from end towards start.
                    Vector direction1 = segment1.StartPoint - segment1.EndPoint;
                    Vector direction2 = segment2.StartPoint - segment2.EndPoint;

                    direction1.Normalize();
                    direction2.Normalize();

                    return CoordinateComparer.AreEqual(direction1.X, direction2.X)
                           && CoordinateComparer.AreEqual(direction1.Y, direction2.Y);
                }

                if (CoordinateComparer.AreEqual(segment2.EndPoint.X, segment1.StartPoint.X)
                    && CoordinateComparer.AreEqual(segment2.EndPoint.Y, segment1.StartPoint.Y))
                {
                    // Segment 2's end meets segment 1's start, so segment 2 is reversed to measure
                    // both directions from the shared point.
                    Vector direction1 = segment1.EndPoint - segment1.StartPoint;
                    Vector direction2 = segment2.StartPoint - segment2.EndPoint;

                    direction1.Normalize();
                    direction2.Normalize();

                    return CoordinateComparer.AreEqual(direction1.X, direction2.X)
                           && CoordinateComparer.AreEqual(direction1.Y, direction2.Y);
                }

                if (CoordinateComparer.AreEqual(segment2.StartPoint.X, segment1.EndPoint.X)
                    && CoordinateComparer.AreEqual(segment2.StartPoint.Y, segment1.EndPoint.Y))
                {
                    // Segment 1's end meets segment 2's start, so segment 1 is reversed to measure
                    // both directions from the shared point.
                    Vector direction1 = segment1.StartPoint - segment1.EndPoint;
                    Vector direction2 = segment2.EndPoint - segment2.StartPoint;

                    direction1.Normalize();
                    direction2.Normalize();

                    return CoordinateComparer.AreEqual(direction1.X, direction2.X)
                           && CoordinateComparer.AreEqual(direction1.Y, direction2.Y);
                }
            }

            return false;
        }

        /// <summary>
        /// Signed half of the cross product of (start - p) and (end - p). The sign flips with
        /// orientation. For example, (0,0), (2,0) and p (0,2) give (0*-2 - -2*2) / 2 = 2.
        /// </summary>
        public static double TriangleArea(Point startPoint, Point endPoint, Point p)
        {
            double positiveSlope = ((startPoint.X - p.X) * (endPoint.Y - p.Y));
            double negativeSlope = ((startPoint.Y - p.Y) * (endPoint.X - p.X));

            return (positiveSlope - negativeSlope) / 2;
        }

        public static double TriangleArea(double x1, double y1, double x, double y, double x2, double y2)
        {
            // Same formula as the Point overload, with (x2, y2) acting as the pivot.
            double positiveSlope = ((x1 - x2) * (y - y2));
            double negativeSlope = ((y1 - y2) * (x - x2));

            return (positiveSlope - negativeSlope) / 2;
        }

        public static Point? FindTouchingEndpoint(SegmentData segment1, SegmentData segment2)
        {
            Guard.RequireNotNull(segment1, "segment1", Component.Geometry, "{358414AB-966E-4D13-A450-A64288BDD230}");
            Guard.RequireNotNull(segment2, "segment2", Component.Geometry, "{1B8256E5-FC2C-428C-AECA-CD9A5BE94670}");

            Point a1 = segment1.StartPoint;
            Point a2 = segment1.EndPoint;
            Point b1 = segment2.StartPoint;
            Point b2 = segment2.EndPoint;
            return FindTouchingEndpoint(a1, a2, b1, b2);
        }

        /// <summary>
        /// Returns the first end point of either segment that lies on the other segment.
        /// </summary>
        public static Point? FindTouchingEndpoint(Point startPointInSegment1, Point endPointInSegment1, Point startPointInSegment2, Point endPointInSegment2)
        {
            // If point is on a line.
            if (IsPointOnSegment(startPointInSegment1, endPointInSegment1, startPointInSegment2))
            {
                return startPointInSegment2;
            }

            if (IsPointOnSegment(startPointInSegment1, endPointInSegment1, endPointInSegment2))
            {
                return endPointInSegment2;
            }

            if (IsPointOnSegment(startPointInSegment2, endPointInSegment2, startPointInSegment1))
            {
                return startPointInSegment1;
            }

            if (IsPointOnSegment(startPointInSegment2, endPointInSegment2, endPointInSegment1))
            {
                return endPointInSegment1;
            }

            return null;
        }

        public static Point? FindIntersection(SegmentData segment1, SegmentData segment2)
        {
            return FindIntersection(segment1, segment2, false);
        }

        /// <summary>
        /// Finds the intersection point of two segments that is not an end point of either segment.
        /// </summary>
        public static Point? FindInteriorIntersection(SegmentData segment1, SegmentData segment2)
        {
            Guard.RequireNotNull(segment1, "segment1", Component.Geometry, "{2FA4CE0C-0C5C-4050-8D2D-A5169A637260}");
            Guard.RequireNotNull(segment2, "segment2", Component.Geometry, "{C9FC8DAB-794C-4376-9C8F-155758FD5DCF}");

            Point? intersectionPoint = FindIntersection(segment1, segment2, false);
            if (!intersectionPoint.HasValue)
            {
                return null;
            }

            Point point = intersectionPoint.Value;
            // A hit within Tolerance of any endpoint, in both X and Y, counts as an endpoint contact and
            // is discarded. This includes the collinear case, which always returns an endpoint.
            if ((Math.Abs(point.X - segment1.StartPoint.X) < CoordinateComparer.Tolerance && Math.Abs(point.Y - segment1.StartPoint.Y) < CoordinateComparer.Tolerance)
                || (Math.Abs(point.X - segment1.EndPoint.X) < CoordinateComparer.Tolerance && Math.Abs(point.Y - segment1.EndPoint.Y) < CoordinateComparer.Tolerance)
                || (Math.Abs(point.X - segment2.StartPoint.X) < CoordinateComparer.Tolerance && Math.Abs(point.Y - segment2.StartPoint.Y) < CoordinateComparer.Tolerance)
                || (Math.Abs(point.X - segment2.EndPoint.X) < CoordinateComparer.Tolerance && Math.Abs(point.Y - segment2.EndPoint.Y) < CoordinateComparer.Tolerance))
            {
                return null;
            }

            return intersectionPoint;
        }

        public static Point? FindIntersection(SegmentData segment1, SegmentData segment2, bool useDoubleEpsilon)
        {
            Guard.RequireNotNull(segment1, "segment1", Component.Geometry, "{5A1DF0E2-7826-4BE7-B839-3FBB7EAF0E39}");
            Guard.RequireNotNull(segment2, "segment2", Component.Geometry, "{932933AC-C352-419C-B7CF-14CB2AA67CD7}");

            Point a1 = segment1.StartPoint;
            Point a2 = segment1.EndPoint;
            Point b1 = segment2.StartPoint;
            Point b2 = segment2.EndPoint;

            return FindIntersection(a1, a2, b1, b2, useDoubleEpsilon);
        }

        public static Point? FindIntersection(Point startPointInSegment1, Point endPointInSegment1, Point startPointInSegment2, Point endPointInSegment2, bool useDoubleEpsilon)
        {
            double y41MinY3 = startPointInSegment1.Y - startPointInSegment2.Y;
            double x24MinX3 = endPointInSegment2.X - startPointInSegment2.X;
            double x13MinX3 = startPointInSegment1.X - startPointInSegment2.X;
            double y24MinY3 = endPointInSegment2.Y - startPointInSegment2.Y;
            double x21MinX1 = endPointInSegment1.X - startPointInSegment1.X;
            double y21MinY1 = endPointInSegment1.Y - startPointInSegment1.Y;
            // d is the cross product of the two direction vectors. It is zero when the segments
            // are parallel or collinear.
            double d = (x21MinX1 * y24MinY3) - (y21MinY1 * x24MinX3);//Denominator
            double negativeSlope = (y41MinY3 * x24MinX3) - (x13MinX3 * y24MinY3);

            // If d is 0, lines are parallel or identical
            if (CoordinateComparer.EqualsZeroWithinDoubleEpsilon(d) && CoordinateComparer.EqualsZeroWithinDoubleEpsilon(negativeSlope))
            {
                return FindTouchingEndpoint(startPointInSegment1, endPointInSegment1, startPointInSegment2, endPointInSegment2);
            }
            else
            {
                // NumeratorB/D needs to be 0<=x<=1 and NumeratorA/D be 0<=x<=1
                // to have an interception between values
                // If value is less than 0 or greater than 1 there is no interception
                double ua = negativeSlope / d;
                // ua is the parameter along segment 1 and ub is the parameter along segment 2.
                // Each is allowed Tolerance of slack beyond [0, 1] so that hits at the endpoints survive
                // rounding.
                if (ua < (CoordinateComparer.Tolerance * (-1)) || ua > 1 + CoordinateComparer.Tolerance)
                {
                    return null;
                }

                double ub = ((y41MinY3 * x21MinX1) - (x13MinX3 * y21MinY1)) / d;
                if (ub < (CoordinateComparer.Tolerance * (-1)) || ub > 1 + CoordinateComparer.Tolerance)
                {
                    return null;
                }

                // The point is built from segment 1's parameter. For example, segment 1 from (0,0)
                // to (4,0) with ua = 0.25 gives (1,0).
                Point intersectionPoint = new Point(startPointInSegment1.X + (ua * x21MinX1), startPointInSegment1.Y + (ua * y21MinY1));

                // If intersection point is out of segment1's range we need to reject it!
                if (!IsPointOnSegment(startPointInSegment1, endPointInSegment1, intersectionPoint, useDoubleEpsilon))
                {
                    return null;
                }

                // If intersection point is out of segment2's range we need to reject it!
                if (!IsPointOnSegment(startPointInSegment2, endPointInSegment2, intersectionPoint, useDoubleEpsilon))
                {
                    return null;
                }

                return intersectionPoint;
            }
        }

        /// <summary>
        /// Finds the intersection points of a line and points list.
        /// </summary>
        public static IList<Point> FindLineIntersections(IList<Point> linePoints, Point lineStartPoint, Point lineEndPoint)
        {
            Guard.RequireNotNull(linePoints, "linePoints", Component.Geometry, "{AD5C6FDC-CB29-4BF6-B9AA-7743B6B26417}");

            List<Point> resultList = new List<Point>();
            if (linePoints.Count < 2)
            {
                return resultList;
            }

            SegmentData lineSegment = new SegmentData(lineStartPoint, lineEndPoint);
            // Each consecutive pair of points is tested against the line. A crossing exactly at a
            // shared vertex can be found by both neighbouring segments and be added twice.
            for (int i = 1; i < linePoints.Count; i++)
            {
                Point? returnValue = FindIntersection(new SegmentData(linePoints[i - 1], linePoints[i]), lineSegment);
                if (returnValue.HasValue)
                {
                    resultList.Add(returnValue.Value);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Checks if any segment of the points list intersects the line segment.
        /// </summary>
        public static bool PolylineIntersectsSegment(IList<Point> points, SegmentData lineSegment)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{23D3D3ED-9F6A-4452-AA52-6D78523E04FC}");
            Guard.RequireNotNull(lineSegment, "segment", Component.Geometry, "{D4E1DD9F-26DF-49B2-9019-5FF8C3D9CB9F}");

            if (points.Count < 2)
            {
                return false;
            }

            // Returns on the first hit. Endpoint contact counts as an intersection.
            for (int i = 1; i < points.Count; i++)
            {
                if (FindIntersection(new SegmentData(points[i - 1], points[i]), lineSegment).HasValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Obtains the Segment Data bounding to the Workspace size from the Gridline Data without overscan.
        /// </summary>
        /// <param name="gridLineDefinition">The gridline definition in its <b>Model Coordinate System</b>.</param>
        /// <param name="workspaceSize">The Workspace size.</param>
        /// <returns>The <see cref="SegmentData"/> of the gridline within the Workspace.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
        public static SegmentData GetGridLineSegment(GridLineData gridLineDefinition, BoundingBoxDataLight workspaceSize)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.Geometry, "{DAB693F9-18A1-4C2D-BB6F-3DA4F5D1C6CF}");
            Guard.RequireNotNull(workspaceSize, "workspaceSize", Component.Geometry, "{77EE20B7-7E63-4AAE-B728-672BEDF9E45B}");

            var lineEquation = gridLineDefinition.LineEquation;
            // Three cases follow. A vertical gridline spans MinY to MaxY at Location.X. A
            // horizontal one is evaluated at MinX and MaxX. Any other gridline is cut at MinY and
            // MaxY, with x clamped to the workspace.
            if (!CoordinateComparer.AreEqual(gridLineDefinition.Angle, 90) && !CoordinateComparer.AreEqual(lineEquation.Tangent, Math.Tan(90)))
            {
                if (!CoordinateComparer.AreEqual(gridLineDefinition.Angle, 0) && !CoordinateComparer.EqualsZeroWithinDoubleEpsilon(lineEquation.Tangent))
                {
                    /* calculates the line boundaries */
                    Point? min;
                    Point? max;
                    // Each end may be clamped onto a vertical edge, in which case its Y is
                    // recomputed from the line and is no longer MinY or MaxY.
                    min = GetClampedPointAtY(workspaceSize, lineEquation, workspaceSize.MinY);
                    max = GetClampedPointAtY(workspaceSize, lineEquation, workspaceSize.MaxY);

                    // If the MaxY end was clamped onto the MinX edge, or came out on the MinY
                    // edge, the ends are swapped so the returned segment keeps a consistent
                    // orientation. .Value throws if either end came back null.
                    if (max.Value.X == workspaceSize.MinX || max.Value.Y == workspaceSize.MinY)
                    {
                        var tempMin = min.Value;
                        min = new Point?(max.Value);
                        max = new Point?(tempMin);
                    }

                    SegmentData segment = new SegmentData(min.Value, max.Value);

                    return segment;
                }

                // A horizontal gridline takes its Y from the line equation at each X edge, so it
                // spans the full workspace width.
                return new SegmentData(new MeldaZa.CoreAssets.Infrastructure.Data.Point(workspaceSize.MinX, lineEquation.GetY(workspaceSize.MinX)), new MeldaZa.CoreAssets.Infrastructure.Data.Point(workspaceSize.MaxX, lineEquation.GetY(workspaceSize.MaxX)));
            }

            return new SegmentData(new MeldaZa.CoreAssets.Infrastructure.Data.Point(gridLineDefinition.Location.X, workspaceSize.MinY), new MeldaZa.CoreAssets.Infrastructure.Data.Point(gridLineDefinition.Location.X, workspaceSize.MaxY));
        }

        /// <summary>
        /// Finds the Intersection Point for a line that uses the boundaries of the Workspace size.
        /// If the line is out of bounds, the point is changed towards the closest boundary.
        /// </summary>
        /// <param name="workspaceSize">The Workspace size.</param>
        /// <param name="lineEquation">The line equation.</param>
        /// <param name="y">Value for <b>y</b>.</param>
        /// <returns>The calculated <see cref="Point"/> for <b>x</b> and <b>y</b>.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "y")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
        public static Point? GetClampedPointAtY(BoundingBoxDataLight workspaceSize, LineEquation lineEquation, double y)
        {
            Guard.RequireNotNull(lineEquation, "lineEquation", Component.Geometry, "{68176988-BBCD-44C3-902F-7237416E5B1E}");
            Guard.RequireNotNull(workspaceSize, "workspaceSize", Component.Geometry, "{785519A9-2B7B-459E-A88D-DDEB88BA6521}");

            /* obtains in the X coordinates */
            double valueXForY = lineEquation.GetX(y);

            // A line with no finite X for this Y returns null. Callers using .Value then throw.
            if (double.IsNaN(valueXForY) || double.IsInfinity(valueXForY))
            {
                return null;
            }

            Point result = new Point(valueXForY, y);

            // When clamped to a side edge, the point moves along the line to that edge. The
            // returned Y then differs from the requested y.
            if (valueXForY < workspaceSize.MinX)
            {
                result = new Point(workspaceSize.MinX, lineEquation.GetY(workspaceSize.MinX));
            }
            else if (valueXForY > workspaceSize.MaxX)
            {
                result = new Point(workspaceSize.MaxX, lineEquation.GetY(workspaceSize.MaxX));
            }

            return result;
        }

        /// <summary>
        /// Given a set of points P_1, P_2, ..., subdivides the line segments {P_1, P_2}, {P_3, P_4}, ... into points
        /// spaced by the given distance. If the supplied collection has an odd number of elements, the last point is ignored.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> SubdividePointPairs(IList<Point3D> points, double LinePointSpacing)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{03769E5E-24A6-404A-ACC5-8CAD2C7FAA43}");

            List<Point3D> result = new List<Point3D>();
            // Points are taken in pairs (0,1), (2,3) and so on, and are not chained. The results
            // are concatenated, so a point shared by two pairs appears once per pair.
            for (int i = 1; i < points.Count; i += 2)
            {
                result.AddRange(SubdivideSegment(points[i - 1], points[i], LinePointSpacing));
            }

            return result;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> SubdivideSegment(Point3D startPoint, Point3D endPoint, double LinePointSpacing)
        {
            Vector3D2 lengthVector = Point3D.Subtract(endPoint, startPoint);

            double length = lengthVector.Length;

            List<Point3D> result = new List<Point3D>();

            // A segment no longer than twice the spacing, including a zero-length one, yields only
            // its two endpoints.
            if (length <= LinePointSpacing * 2)
            {
                result.AddRange(new[] { startPoint, endPoint });
            }
            else
            {
                // One step of exactly the spacing length along the segment. The running vector
                // below tracks the distance covered so far.
                Vector3D2 segmentVector = Vector3D2.Multiply(lengthVector, LinePointSpacing / length);

                lengthVector = new Vector3D2(0, 0, 0);

                // Each pass emits the current point and, while more than one step remains, the
                // point one step on, then advances two steps. The last pass puts the final point
                // at the exact end. For example, length 8 and spacing 3 give points at 0, 3, 6 and
                // 8.
                while (lengthVector.Length < length)
                {
                    double diff = length - lengthVector.Length;

                    if (diff > 0)
                    {
                        result.Add(startPoint);
                    }
                    else
                    {
                        break;
                    }

                    if (diff > segmentVector.Length)
                    {
                        startPoint = Point3D.Add(startPoint, segmentVector);
                        result.Add(startPoint);

                        if (diff <= segmentVector.Length * 2)
                        {
                            startPoint = Point3D.Add(startPoint, Vector3D2.Multiply(segmentVector, (diff - segmentVector.Length) / segmentVector.Length));
                            result.Add(startPoint);
                            break;
                        }

                        startPoint = Point3D.Add(startPoint, segmentVector);
                        lengthVector = Vector3D2.Add(lengthVector, Vector3D2.Multiply(segmentVector, 2));

                        continue;
                    }

                    // The last partial step is scaled to the remaining distance, so the final
                    // point lands on endPoint rather than overshooting it.
                    startPoint = Point3D.Add(startPoint, Vector3D2.Multiply(segmentVector, diff / segmentVector.Length));
                    result.Add(startPoint);
                    break;
                }
            }

            return result;
        }

        public static double? DistanceToSegment(SegmentData segment, Point point)
        {
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{B8DBEC74-889F-421B-B691-D561F7052A1B}");

            return DistanceToSegment(segment.StartPoint, segment.EndPoint, point);
        }

        /// <summary>
        /// Calculates the distance from a point to a segment defined by two points.
        /// </summary>
        /// <param name="startPoint">The first point of the segmetn line.</param>
        /// <param name="endPoint">The second point of the segmetn line.</param>
        /// <param name="point">Point to calculate the distance from.</param>
        /// <returns>Distance from a point to a line.</returns>
        public static double? DistanceToSegment(Point startPoint, Point endPoint, Point point)
        {
            // Returns null for a segment whose length is NaN or passes EqualsZero, because the cross
            // product below divides by the length.
            double length = Math.Sqrt(Vector.Dot(endPoint - startPoint, endPoint - startPoint));

            if (!double.IsNaN(length) && !CoordinateComparer.EqualsZero(length))
            {
                // Cross product divided by base length gives the signed perpendicular distance to
                // the infinite line. Its absolute value is used only when the projection falls
                // within the segment.
                double distance = Vector.Cross(endPoint - startPoint, point - startPoint) / length;
                // A positive dot product here means the point projects beyond the end, so the
                // distance to the end point is returned instead.
                if (Vector.Dot(point - endPoint, endPoint - startPoint) > 0)
                {
                    return Math.Sqrt(Vector.Dot(endPoint - point, endPoint - point));
                }

                // Likewise, a positive value here means the point projects before the start.
                if (Vector.Dot(point - startPoint, startPoint - endPoint) > 0)
                {
                    return Math.Sqrt(Vector.Dot(startPoint - point, startPoint - point));
                }

                return Math.Abs(distance);
            }

            return null;
        }

        /// <summary>
        /// Finds the perpendicular intercection on line.
        /// </summary>
        /// <param name="startPoint">The first point of the segment line.</param>
        /// <param name="endPoint">The second point of the sgement line.</param>
        /// <param name="point">Point to project onto the line.</param>
        /// <returns>The foot of the perpendicular from the point to the line.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "OnLine", Justification = "on line != online")]
        public static Point? ProjectPointOntoLine(Point startPoint, Point endPoint, Point point)
        {
            LineEquation line = new LineEquation(startPoint, endPoint);
            LineEquation lineToPoint = line.GetPerpendicularThrough(point);
            return line.GetIntersectionPoint(lineToPoint);
        }

        public static Point? GetClosestPointOnSegment(SegmentData segment, Point point)
        {
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{2C445714-DC26-47EB-ACF5-DB3CDEADFEB3}");

            double? distanceFromLineOfPoint = DistanceToSegment(segment, point);

            if (!distanceFromLineOfPoint.HasValue)
            {
                return null;
            }

            Point? perpendicularInterceptionOnLineAt = ProjectPointOntoLine(segment.StartPoint, segment.EndPoint, point);

            if (!perpendicularInterceptionOnLineAt.HasValue)
            {
                return null;
            }

            // The foot of the perpendicular is returned only when its distance matches the segment
            // distance, which means the foot lies within the segment. Otherwise the nearest end is
            // chosen.
            if (CoordinateComparer.AreEqual(GeometryHelper.GetDistance(point, perpendicularInterceptionOnLineAt.Value), distanceFromLineOfPoint.Value))
            {
                return perpendicularInterceptionOnLineAt;
            }

            // Whichever endpoint lies at the segment distance is chosen. The end point is used
            // when the start point does not match.
            return new Point?(CoordinateComparer.AreEqual(GeometryHelper.GetDistance(segment.StartPoint, point), distanceFromLineOfPoint.Value)
                ? segment.StartPoint
                : segment.EndPoint);
        }

        /// <summary>
        /// Midpoint algorithm calculating exact half point - center between two points.
        /// </summary>
        /// <param name="a">Point a.</param>
        /// <param name="b">Point b.</param>
        /// <returns>The point halfway between the two points.</returns>
        public static Point GetMidpoint(Point a, Point b)
        {
            // For example, (0,0) and (4,2) give (2,1).
            return new Point((a.X + b.X) / 2.0, (a.Y + b.Y) / 2.0);
        }

        /// <summary>
        /// Midpoint algorithm calculating exact half point - center between two points.
        /// </summary>
        /// <param name="segment">Segment with two points.</param>
        /// <returns>The point halfway between the two points.</returns>
        public static Point GetMidpoint(SegmentData segment)
        {
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{F6984134-B337-4E21-902D-F83FA33BAD2D}");

            return GetMidpoint(segment.StartPoint, segment.EndPoint);
        }

        /// <summary>
        /// Checks if the point lies on any segment of the polyline.
        /// </summary>
        /// <param name="points">Points list of the polyline.</param>
        /// <param name="point">The query point.</param>
        /// <returns>The boolean value indicating if the point lies on the polyline.</returns>
        public static bool IsPointOnPolyline(IReadOnlyList<Point> points, Point point)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{17068885-56D8-41D8-A44F-C8E2D24AE60B}");

            // The list must hold at least one point, since the first one is read before the loop.
            Point startPoint = points[0];
            for (int i = 1; i < points.Count; i++)
            {
                Point endPoint = points[i];
                // Repeated points are skipped without moving the start, so a zero-length segment
                // is never tested and the next segment still begins at the last distinct point.
                if (!(startPoint == endPoint))
                {
                    if (IsPointOnSegment(startPoint, endPoint, point, false))
                    {
                        return true;
                    }

                    startPoint = endPoint;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the Start Point of Segment 2 lies strictly between the end points of Segment 1 in either direction.
        /// </summary>
        /// <param name="line1">Segment 1 to be used as reference.</param>
        /// <param name="line2">Segment 2 to be checked for Match or Overlap.</param>
        /// <returns>The boolean value indicating if the start point of <paramref name="line2"/> lies inside <paramref name="line1"/>.</returns>
        private static bool IsStartPointInsideSegment(SegmentData line1, SegmentData line2)
        {
            if (line2.StartPoint.X > line1.StartPoint.X
                && !CoordinateComparer.AreEqual(line2.StartPoint.X, line1.StartPoint.X)
                && line2.StartPoint.X < line1.EndPoint.X
                && !CoordinateComparer.AreEqual(line2.StartPoint.X, line1.EndPoint.X)
                && line2.StartPoint.Y > line1.StartPoint.Y
                && !CoordinateComparer.AreEqual(line2.StartPoint.Y, line1.StartPoint.Y)
                && line2.StartPoint.Y < line1.EndPoint.Y
                && !CoordinateComparer.AreEqual(line2.StartPoint.Y, line1.EndPoint.Y))
            {
                return true;
            }

            return line2.StartPoint.X < line1.StartPoint.X
                   && !CoordinateComparer.AreEqual(line2.StartPoint.X, line1.StartPoint.X)
                   && line2.StartPoint.X > line1.EndPoint.X
                   && !CoordinateComparer.AreEqual(line2.StartPoint.X, line1.EndPoint.X)
                   && line2.StartPoint.Y < line1.StartPoint.Y
                   && !CoordinateComparer.AreEqual(line2.StartPoint.Y, line1.StartPoint.Y)
                   && line2.StartPoint.Y > line1.EndPoint.Y
                   && !CoordinateComparer.AreEqual(line2.StartPoint.Y, line1.EndPoint.Y);
        }

        /// <summary>
        /// Checks if the point lies on the segment and matches neither of its end points.
        /// </summary>
        private static bool IsPointStrictlyInsideSegment(SegmentData line1, Point point, bool useDoubleEpsilon)
        {
            return IsPointOnSegment(line1, point, useDoubleEpsilon)
                   && !(CoordinateComparer.AreEqual(point.X, line1.StartPoint.X) && CoordinateComparer.AreEqual(point.Y, line1.StartPoint.Y))
                   && !(CoordinateComparer.AreEqual(point.X, line1.EndPoint.X) && CoordinateComparer.AreEqual(point.Y, line1.EndPoint.Y));
        }

        /// <summary>
        /// Checks if the End Point of Segment 2 lies strictly between the end points of Segment 1 in either direction.
        /// </summary>
        /// <param name="line1">Segment 1 to be used as reference.</param>
        /// <param name="line2">Segment 2 to be checked for Match or Overlap.</param>
        /// <returns>The boolean value indicating if the end point of <paramref name="line2"/> lies inside <paramref name="line1"/>.</returns>
        private static bool IsEndPointInsideSegment(SegmentData line1, SegmentData line2)
        {
            if (line2.EndPoint.X > line1.StartPoint.X
                && !CoordinateComparer.AreEqual(line2.EndPoint.X, line1.StartPoint.X)
                && line2.EndPoint.X < line1.EndPoint.X
                && !CoordinateComparer.AreEqual(line2.EndPoint.X, line1.EndPoint.X)
                && line2.EndPoint.Y > line1.StartPoint.Y
                && !CoordinateComparer.AreEqual(line2.EndPoint.Y, line1.StartPoint.Y)
                && line2.EndPoint.Y < line1.EndPoint.Y
                && !CoordinateComparer.AreEqual(line2.EndPoint.Y, line1.EndPoint.Y))
            {
                return true;
            }

            return line2.EndPoint.X < line1.StartPoint.X
                   && !CoordinateComparer.AreEqual(line2.EndPoint.X, line1.StartPoint.X)
                   && line2.EndPoint.X > line1.EndPoint.X
                   && !CoordinateComparer.AreEqual(line2.EndPoint.X, line1.EndPoint.X)
                   && line2.EndPoint.Y < line1.StartPoint.Y
                   && !CoordinateComparer.AreEqual(line2.EndPoint.Y, line1.StartPoint.Y)
                   && line2.EndPoint.Y > line1.EndPoint.Y
                   && !CoordinateComparer.AreEqual(line2.EndPoint.Y, line1.EndPoint.Y);
        }

        #endregion
    }
}
