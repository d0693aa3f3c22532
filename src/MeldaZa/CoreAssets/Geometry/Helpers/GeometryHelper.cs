namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using CoreUtilities;
    using Failures;
    using GeometryCalculations;
    using Microsoft.SqlServer.Types;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;

    /// <summary>
    ///  The Geometry Helper Class.
    /// </summary>
    public static class GeometryHelper
    {
        /// <summary>
        /// The right angle in degrees.
        /// </summary>
        public const double RightAngleDegrees = 90;

        /// <summary>
        /// Zero Angle.
        /// </summary>
        public const double ZeroValue = 0;

        /// <summary>
        ///  The PI value.
        /// </summary>
        public const double PiValue = Math.PI;

        /// <summary>
        ///  The tolerance.
        /// </summary>
        public const double Tolerance = 1E-04;

        /// <summary>
        /// Reflect point a in line b-c.
        /// </summary>
        /// <param name="a">Infrastructure.Data.Point to reflect.</param>
        /// <param name="b">Axis start point.</param>
        /// <param name="c">Axis end point.</param>
        /// <param name="lengthFactor">Factor applied to the line that connects <paramref name="a"/> and its reflection.</param>
        /// <returns> The <see cref="Point"/>.</returns>
        public static Point? ProjectOffsetPoint(Point a, Point b, Point c, double lengthFactor = 1)
        {
            // Reflects a across the line through b and c. If b and c coincide within Tolerance (or
            // the length is NaN), a comes back unchanged.
            var ba = c - b;

            if (!double.IsNaN(ba.Length) && Math.Abs(ba.Length) >= Tolerance)
            {
                // A factor of zero or less would collapse or reverse the axis vector, so it falls
                // back to 1.
                lengthFactor = lengthFactor <= 0 ? 1 : lengthFactor;
                ba.Normalize();
                ba = Vector.Multiply(ba, lengthFactor);
                // Both ends are pushed out by 10000000 axis lengths, so the segment projection
                // behaves like a projection onto the whole line. It only returns null when the
                // foot lies beyond that extended range.
                var intersectionNullable = ProjectOntoSegment(b - Vector.Multiply(10000000, ba), c + Vector.Multiply(10000000, ba), a);
                if (!intersectionNullable.HasValue)
                {
                    return null;
                }

                var intersection = intersectionNullable.Value;
                // The mirror image is a + 2 * (foot - a). For example, a=(0,1) with b=(0,0) and
                // c=(2,0) has its foot at (0,0), so the result is (0,-1).
                var temp = new Vector(intersection.X - a.X, intersection.Y - a.Y);
                temp = Vector.Multiply(temp, 2);
                return a + temp;
            }

            return a;
        }

        /// <summary>
        /// Finds the Intersection of lines with coincidence.
        /// </summary>
        /// <param name="startSegment">The start Segment.</param>
        /// <param name="endSegment">The end Segment.</param>
        /// <param name="check">Infrastructure.Data.Point to check.</param>
        /// <returns>The resulted <see cref="Point"/>.</returns>
        public static Point? ProjectOntoSegment(Point startSegment, Point endSegment, Point check)
        {
            // A null here means the two segment ends coincide within Tolerance.
            var intersection = ProjectOntoLine(startSegment, endSegment, check);
            if (!intersection.HasValue)
            {
                return null;
            }

            var minX = Math.Min(startSegment.X, endSegment.X);
            var maxX = Math.Max(startSegment.X, endSegment.X);
            var minY = Math.Min(startSegment.Y, endSegment.Y);
            var maxY = Math.Max(startSegment.Y, endSegment.Y);

            // The bounds test is inclusive and has no tolerance, so a foot landing exactly on an
            // end point is accepted.
            var result = (intersection.Value.X >= minX && intersection.Value.X <= maxX) && (intersection.Value.Y >= minY && intersection.Value.Y <= maxY);
            if (!result)
            {
                return null;
            }

            return intersection;
        }

        /// <summary>
        /// Finds the Interesection with the edge.
        /// </summary>
        /// <param name="startSegment">The start Segment.</param>
        /// <param name="endSegment">The end Segment.</param>
        /// <param name="check">Infrastructure.Data.Point to check.</param>
        /// <returns>The resulted <see cref="Point"/>.</returns>
        public static Point? ProjectOntoSegmentClamped(Point startSegment, Point endSegment, Point check)
        {
            // Unlike ProjectOntoSegment, this never rejects a foot that falls outside the segment.
            // Each coordinate is clamped into the segment's bounding box instead.
            var intersection = ProjectOntoLine(startSegment, endSegment, check);
            if (!intersection.HasValue)
            {
                return null;
            }

            var minX = Math.Min(startSegment.X, endSegment.X);
            var maxX = Math.Max(startSegment.X, endSegment.X);
            var minY = Math.Min(startSegment.Y, endSegment.Y);
            var maxY = Math.Max(startSegment.Y, endSegment.Y);

            // Clamping is done per axis against the bounding box, not along the segment's
            // direction.
            double x = intersection.Value.X >= minX ? intersection.Value.X : minX;
            x = x <= maxX ? x : maxX;
            double y = intersection.Value.Y >= minY ? intersection.Value.Y : minY;
            y = y <= maxY ? y : maxY;

            return new Point(x, y);
        }

        /// <summary>
        /// Finds the intersection of lines.
        /// </summary>
        /// <param name="startSegment">The start Segment.</param>
        /// <param name="endSegment">The end Segment.</param>
        /// <param name="check">Infrastructure.Data.Point to check.</param>
        /// <returns>The resulted <see cref="Point"/>.</returns>
        public static Point? ProjectOntoLine(Point startSegment, Point endSegment, Point check)
        {
            var result = new Point(0, 0);

            // A zero-length segment has no direction, and the division below would be by zero.
            if (Math.Abs(endSegment.X - startSegment.X) < Tolerance && Math.Abs(endSegment.Y - startSegment.Y) < Tolerance)
            {
                return null;
            }

            // temp is the position of the foot along the segment, as dot(check - start, end -
            // start) / |end - start|^2. It is 0 at start, 1 at end, and can fall outside [0,1].
            // For example, start=(0,0), end=(4,0) and check=(1,3) give 4/16 = 0.25, so the foot is
            // (1,0).
            var temp = ((check.X - startSegment.X) * (endSegment.X - startSegment.X)) + ((check.Y - startSegment.Y) * (endSegment.Y - startSegment.Y));
            var distSquared = Math.Pow(endSegment.X - startSegment.X, 2) + Math.Pow(endSegment.Y - startSegment.Y, 2);
            temp /= distSquared;
            result.X = startSegment.X + (temp * (endSegment.X - startSegment.X));
            result.Y = startSegment.Y + (temp * (endSegment.Y - startSegment.Y));

            return result;
        }

        /// <summary>
        /// Rotates a point with an angle about another axis point.
        /// </summary>
        /// <param name="a">Infrastructure.Data.Point to rotate.</param>
        /// <param name="b">Axis point.</param>
        /// <param name="theta">The theta in degrees.</param>
        /// <returns>The <see cref="Point"/>.</returns>
        public static Point RotatePoint(Point a, Point b, double theta)
        {
            var x = a.X;
            var y = a.Y;
            var originX = b.X;
            var originY = b.Y;

            // theta is in degrees and turns counterclockwise with a positive value. Rotating (1,0)
            // about (0,0) by 90 gives (0,1).
            theta = DegreesToRadians(theta);
            a.X = ((x - originX) * Math.Cos(theta)) - ((y - originY) * Math.Sin(theta)) + originX;
            a.Y = ((x - originX) * Math.Sin(theta)) + ((y - originY) * Math.Cos(theta)) + originY;

            return a;
        }

        /// <summary>
        /// Rotates a point with a angle about another axis point.
        /// </summary>
        /// <param name="a">Infrastructure.Data.Point in 3d system to rotate.</param>
        /// <param name="b">Axis point.</param>
        /// <param name="theta">The theta in degrees.</param>
        /// <returns>The <see cref="Point3D"/>.</returns>
        public static Point3D RotatePoint(Point3D a, Point3D b, double theta)
        {
            var x = a.X;
            var y = a.Y;
            var bX = b.X;
            var bY = b.Y;

            // Only X and Y are rotated, about a vertical axis through b; Z is left as it was.
            theta = DegreesToRadians(theta);
            a.X = ((x - bX) * Math.Cos(theta)) - ((y - bY) * Math.Sin(theta)) + bX;
            a.Y = ((x - bX) * Math.Sin(theta)) + ((y - bY) * Math.Cos(theta)) + bY;

            return a;
        }

        /// <summary>
        /// Gets the radians.
        /// </summary>
        /// <param name="degrees">Number of degrees.</param>
        /// <returns>The radian value.</returns>
        public static double DegreesToRadians(double degrees)
        {
            return degrees * PiValue / 180;
        }

        /// <summary>
        /// Gets the degrees.
        /// </summary>
        /// <param name="radians">Number of radians.</param>
        /// <returns>The degree value.</returns>
        public static double RadiansToDegrees(double radians)
        {
            return radians * 180 / PiValue;
        }

        /// <summary>
        /// Gets the degrees of four times the arc tangent of the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The degree value.</returns>
        public static double ScaledArcTanDegrees(double value)
        {
            return RadiansToDegrees(ScaledArcTanRadians(value));
        }

        /// <summary>
        /// Gets the radians of four times the arc tangent of the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The radian value.</returns>
        public static double ScaledArcTanRadians(double value)
        {
            // The angle is four times atan(value), reduced to below one full turn in radians. For
            // example, value 1 gives 4 * pi/4 = pi.
            return NormalizeAngle(4 * Math.Atan(value), false, false);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <returns>Returns the distance.</returns>
        public static double DistanceBetween(double x1, double y1, double x2, double y2)
        {
            return Distance2D(x1, y1, x2, y2);
        }

        /// <summary>
        /// Calculates the centre of the arc between two points.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <param name="d">The d.</param>
        /// <returns>The x and y coordinates of the centre.</returns>
        public static double[] ComputeArcCenter(double x1, double y1, double x2, double y2, double d)
        {
            // tan comes from the arc value d. With d = 1 the term is 0 and the centre is the chord
            // midpoint: (0,0) to (2,0) gives (1,0), a half circle. A d of 0 divides by zero.
            var tan = ((1 / d) - d) / 2;
            // The centre is the chord midpoint shifted along the chord's left normal (-dy, dx) by
            // half the chord times tan.
            var x0 = (x1 + x2 - ((y2 - y1) * tan)) / 2;
            var y0 = (y1 + y2 + ((x2 - x1) * tan)) / 2;

            return new double[] { x0, y0 };
        }

        /// <summary>
        /// Gets the length of the arc.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="angleInDegrees">The angle in degrees.</param>
        /// <returns>The length.</returns>
        public static double ArcLengthFromDegrees(double radius, double angleInDegrees)
        {
            return ArcLength(radius, DegreesToRadians(angleInDegrees));
        }

        /// <summary>
        /// Gets the length of the arc.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="angleInRadians">The angle in radians.</param>
        /// <returns>The length.</returns>
        public static double ArcLength(double radius, double angleInRadians)
        {
            // This reduces to radius * |angle|. For example, radius 2 and angle pi/2 give pi.
            return Math.Abs(PiValue * radius * (angleInRadians / DegreesToRadians(180)));
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <returns>Returns the distance.</returns>
        public static double Distance2D(double x1, double y1, double x2, double y2)
        {
            return Distance3D(x1, y1, 0, x2, y2, 0);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="z1">The z coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <param name="z2">The z coordinate of the second point.</param>
        /// <returns>Returns the distance.</returns>
        public static double Distance3D(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            // Math.Abs has no effect before squaring. The 2D overloads pass Z = 0 for both points.
            return Math.Sqrt(Math.Pow(Math.Abs(x1 - x2), 2) + Math.Pow(Math.Abs(y1 - y2), 2) + Math.Pow(Math.Abs(z1 - z2), 2));
        }

        /// <summary>
        /// Gets the point along the direction from the start point to the end point.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="factor">The factor applied to the direction.</param>
        /// <returns>The <see cref="Point"/>.</returns>
        public static Point PointAlongDirection(Point startPoint, Point endPoint, double factor)
        {
            // A factor of 0 gives startPoint and 1 gives endPoint. Values outside [0,1]
            // extrapolate past either end.
            return startPoint + Vector.Multiply(endPoint - startPoint, factor);
        }

        /// <summary>
        /// Normalizes the angle to a single turn.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="isFullTurnAllowed">Set to true to keep an angle equal to a full turn.</param>
        /// <param name="isInDegrees">Set to true if the angle is in degrees.</param>
        /// <returns>The normalized angle.</returns>
        public static double NormalizeAngle(double angle, bool isFullTurnAllowed, bool isInDegrees)
        {
            if (isInDegrees)
            {
                angle = DegreesToRadians(angle);
            }

            // Truncate keeps the sign, so negative angles stay negative. For example, -450 degrees
            // becomes -90, not 270.
            var fullTurn = DegreesToRadians(360);
            // With a full turn allowed, exactly 360 degrees is kept as is. Without it, 360 becomes
            // 0. Anything larger, such as 720, still reduces to 0 in both modes.
            if (isFullTurnAllowed)
            {
                if (Math.Abs(angle) > fullTurn)
                {
                    angle -= Math.Truncate(angle / fullTurn) * fullTurn;
                }
            }
            else if (Math.Abs(angle) >= fullTurn)
            {
                angle -= Math.Truncate(angle / fullTurn) * fullTurn;
            }

            if (isInDegrees)
            {
                angle = RadiansToDegrees(angle);
            }

            return angle;
        }

        /// <summary>
        /// Gets the angle of the line between two points in degrees.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <returns>The angle in degrees.</returns>
        public static double GetAngleDegrees(double x1, double y1, double x2, double y2)
        {
            return RadiansToDegrees(GetAngleRadians(x1, y1, x2, y2));
        }

        /// <summary>
        /// Gets the angle of the line between two points in radians.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second point.</param>
        /// <param name="y2">The y coordinate of the second point.</param>
        /// <returns>The angle in radians.</returns>
        public static double GetAngleRadians(double x1, double y1, double x2, double y2)
        {
            // The result lies in (-pi, pi] and is measured counterclockwise from the positive X
            // axis.
            return Math.Atan2(y2 - y1, x2 - x1);
        }

        /// <summary>
        /// Rotates a point about a centre point.
        /// </summary>
        /// <param name="centerX">The x coordinate of the centre.</param>
        /// <param name="centerY">The y coordinate of the centre.</param>
        /// <param name="x">The x coordinate of the point.</param>
        /// <param name="y">The y coordinate of the point.</param>
        /// <param name="angleInDegrees">The angle in degrees.</param>
        /// <returns>The x and y coordinates of the rotated point.</returns>
        public static double[] RotatePointDegrees(double centerX, double centerY, double x, double y, double angleInDegrees)
        {
            return RotatePointRadians(centerX, centerY, x, y, DegreesToRadians(angleInDegrees));
        }

        /// <summary>
        /// Rotates a point about a centre point.
        /// </summary>
        /// <param name="centerX">The x coordinate of the centre.</param>
        /// <param name="centerY">The y coordinate of the centre.</param>
        /// <param name="x">The x coordinate of the point.</param>
        /// <param name="y">The y coordinate of the point.</param>
        /// <param name="angleInRadians">The angle in radians.</param>
        /// <returns>The x and y coordinates of the rotated point.</returns>
        public static double[] RotatePointRadians(double centerX, double centerY, double x, double y, double angleInRadians)
        {
            var rotatedX = (Math.Cos(angleInRadians) * (x - centerX)) - (Math.Sin(angleInRadians) * (y - centerY)) + centerX;
            var rotatedY = (Math.Sin(angleInRadians) * (x - centerX)) + (Math.Cos(angleInRadians) * (y - centerY)) + centerY;
            return new double[] { rotatedX, rotatedY };
        }

        /// <summary>
        /// Determines whether the distance between two centres lies between the difference and the sum of the radii.
        /// </summary>
        /// <param name="x1">The x coordinate of the first centre.</param>
        /// <param name="y1">The y coordinate of the first centre.</param>
        /// <param name="r1">The first radius.</param>
        /// <param name="x2">The x coordinate of the second centre.</param>
        /// <param name="y2">The y coordinate of the second centre.</param>
        /// <param name="r2">The second radius.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPointInRing(double x1, double y1, double r1, double x2, double y2, double r2)
        {
            // Squares avoid a square root. The test is |r1 - r2| <= d <= r1 + r2, meaning the two
            // circles touch or cross. Both ends are inclusive.
            var minimumSquared = Math.Pow(r1 - r2, 2);
            var distanceSquared = Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2);
            if (minimumSquared <= distanceSquared)
            {
                var maximumSquared = Math.Pow(r1 + r2, 2);
                if (distanceSquared <= maximumSquared)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the size contains the given point.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPointInSize(Size size, Point point)
        {
            // The size is treated as a box anchored at the origin, with inclusive edges. Negative
            // coordinates are always outside.
            return point.X >= 0 && point.Y >= 0 && point.X <= size.Width && point.Y <= size.Height;
        }

        /// <summary>
        /// Checks if the bounding box contains the given point.
        /// </summary>
        /// <param name="rectangleBoundingBox">The rectangle bounding box.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPointInBoundingBox(BoundingBoxDataLight rectangleBoundingBox, Point point)
        {
            Guard.RequireNotNull(rectangleBoundingBox, "rectangleBoundingBox", Component.Geometry, "{EBF8E38B-1EBD-4AA6-9185-3C4EC48FBEF8}");

            return point.X >= rectangleBoundingBox.MinX && point.X <= rectangleBoundingBox.MaxX && point.Y >= rectangleBoundingBox.MinY && point.Y <= rectangleBoundingBox.MaxY;
        }

        /// <summary>
        /// Checks if the point is within the distance of the center.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="distance">The distance.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPointWithinDistance(Point center, double distance, Point point)
        {
            // The edge is inclusive: a point exactly at distance counts as within.
            return GetDistance(center, point) <= distance;
        }

        /// <summary>
        /// Gets the segments of the bounding box.
        /// </summary>
        /// <param name="workspaceSize">The workspace.</param>
        /// <returns>The list of segments.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "List is usefull here.")]
        public static List<SegmentData> GetSegments(BoundingBoxData workspaceSize)
        {
            Guard.RequireNotNull(workspaceSize, "workspaceSize", Component.Geometry, "{905470EA-C197-4653-9460-3D715CEF22AA}");

            return workspaceSize.Segments.ToList();
        }

        /// <summary>
        /// Calculates the cross product.
        /// </summary>
        /// <param name="v1">The start of the vector.</param>
        /// <param name="v2">The end of the vector.</param>
        /// <param name="v3">In witch direction the normal should point.</param>
        /// <returns>Returns the cross product.</returns>
        public static double CrossProduct(Point v1, Point v2, Point v3)
        {
            // The z-component of (v2 - v1) x (v3 - v1). It is positive when v3 is left of the
            // directed line v1->v2, negative when right, and 0 when collinear.
            return (v2.X - v1.X) * (v3.Y - v1.Y) - (v2.Y - v1.Y) * (v3.X - v1.X);
        }

        /// <summary>
        /// Calculates the dot product.
        /// </summary>
        /// <param name="a">The first vector.</param>
        /// <param name="b">The second vector.</param>
        /// <returns>Returns the dot product.</returns>
        public static double DotProduct3D(Vector3D2 a, Vector3D2 b)
        {
            return (a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z);
        }

        /// <summary>
        /// Calculates the dot product.
        /// </summary>
        /// <param name="v1">The start of the vector.</param>
        /// <param name="v2">The end of the vector.</param>
        /// <param name="v3">The second end of the vector.</param>
        /// <returns>Returns the dot product.</returns>
        public static double DotProductAtPoint(Point v1, Point v2, Point v3)
        {
            // dot(v3 - v1, v2 - v1). It is negative when v3 lies behind v1 relative to v2.
            return ((v3.X - v1.X) * (v2.X - v1.X)) + ((v3.Y - v1.Y) * (v2.Y - v1.Y));
        }

        /// <summary>
        ///  Constructs a convex hull tour from the given points.
        /// </summary>
        /// <param name="points">The input points.</param>
        /// <returns>Returns the sequence of vertices of the convex hull.</returns>
        public static IList<Point> ComputeConvexHull(IList<Point> points)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{8C94F16D-021B-49B7-8993-E13181E80446}");

            // This is the monotone chain method. h can hold at most 2n entries because each point
            // is pushed at most once per pass.
            var n = points.Count;
            var k = 0;
            var h = new Point[n * 2];

            // Sort points by X and then by Y.
            points = points.OrderBy(_ => _.X)
                .ThenBy(_ => _.Y).ToList();

            // Build the bottom-hull
            for (var i = 0; i < n; i++)
            {
                // if the next point is not left from the line, remove the last point from the list
                while (k >= 2 && CrossProduct(h[k - 2], h[k - 1], points[i]) <= 0)
                {
                    k--;
                }

                h[k++] = points[i];
            }

            // Build the top-hull
            for (int i = n - 2, j = k + 1; i >= 0; i--)
            {
                // if the next point is not left from the line, remove the last point from the list
                while (k >= j && CrossProduct(h[k - 2], h[k - 1], points[i]) <= 0)
                {
                    k--;
                }

                h[k++] = points[i];
            }

            return h.Take(k).ToList();
        }

        /// <summary>
        /// Calculates the Infrastructure.Data.Point in the selected distance and the selected angle
        /// </summary>
        /// <param name="centerPoint">The center Point</param>
        /// <param name="angle">The angle</param>
        /// <param name="distance">The distance</param>
        /// <returns>The resulting point.</returns>
        public static Point OffsetPointPolar(Point centerPoint, double angle, double distance)
        {
            // angle is in degrees. This uses the same formula as OffsetPointDegrees, but with the
            // arguments in a different order.
            var tempX = centerPoint.X + (Math.Cos(DegreesToRadians(angle)) * distance);
            var tempY = centerPoint.Y + (Math.Sin(DegreesToRadians(angle)) * distance);
            return new Point(tempX, tempY);
        }

        /// <summary>
        /// Determines the north angle.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <returns>The angle in degrees.</returns>
        public static float GetBearingDegrees(double latitude, double longitude)
        {
            // Atan2 takes latitude as its y and longitude as its x. Negative results are lifted
            // into [0, 360); for example, (1, 0) gives 90 and (-1, 0) gives 270.
            double angle = Math.Atan2(latitude, longitude) * 180 / Math.PI;
            if (angle < 0)
            {
                angle += 360;
            }

            return (float)angle;
        }

        /// <summary>
        /// Returns true if the <paramref name="point" /> is inside the <paramref name="convexPolygonPoints" />.
        /// </summary>
        /// <param name="convexPolygonPoints">The polygon located in clockwise order.</param>
        /// <param name="point">The point to check if it is inside the convex polygon</param>
        /// <returns>Returns <see langword="true" /> if the <paramref name="point" /> is inside the <paramref name="convexPolygonPoints" />.</returns>
        public static bool IsPointInsideConvexPolygon(IList<Point> convexPolygonPoints, Point point)
        {
            Guard.RequireNotNull(convexPolygonPoints, "convexPolygonPoints", Component.Geometry, "{657458A4-773E-4B5B-8F27-F11696572EA3}");
            // The list is expected to be closed, with the first point repeated. A closed triangle
            // therefore has 4 entries, and anything with 3 or fewer is rejected.
            if (convexPolygonPoints.Count <= 3)
            {
                return false;
            }

            int? iCrossNullable = null;

            // Only consecutive pairs are visited and there is no wrap-around, so the closing edge
            // is seen only when the last point repeats the first.
            for (var i = 1; i < convexPolygonPoints.Count; i++)
            {
                Point a = convexPolygonPoints[i - 1];
                Point b = convexPolygonPoints[i];
                var v1X = a.X - point.X;
                var v1Y = a.Y - point.Y;
                var v2X = b.X - point.X;
                var v2Y = b.Y - point.Y;
                // Each edge's cross sign tells which side of that edge the point is on. All
                // non-zero signs must agree.
                var icross = Math.Sign((v1X * v2Y) - (v1Y * v2X));

                // Zero signs, where the point lies on an edge's line, are skipped. That means a
                // point on the boundary counts as inside.
                if (iCrossNullable == null && icross != 0)
                {
                    iCrossNullable = icross;
                }
                else if (icross != 0 && iCrossNullable != icross)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the points sequence If all the turns have the same direction returns true.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>Returns true if all the turns have the same direction.</returns>
        public static bool IsConvexPolygon(IList<Point> points)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{C8759655-426E-4818-A6E4-A58EA7E164EA}");
            var numberOfPoints = points.Count;

            // Closed lists of up to 4 entries (a triangle plus its closing point) are always
            // reported as convex.
            if (numberOfPoints <= 4)
            {
                return true;
            }

            int? iCrossNullable = null;
            // The closing point is left out, and the modulo wraps indices so that the turns at the
            // last and first vertices are checked as well.
            var vertexCount = numberOfPoints - 1;

            for (var index = 0; index < vertexCount; index++)
            {
                var vertex1 = (index + 2) % vertexCount;
                var vertex2 = (index + 1) % vertexCount;
                var v1X = points[vertex1].X - points[vertex2].X;
                var v1Y = points[vertex1].Y - points[vertex2].Y;
                var v2X = points[index].X - points[vertex2].X;
                var v2Y = points[index].Y - points[vertex2].Y;
                // The sign of the turn at vertex2, formed with its neighbours.
                var icross = Math.Sign((v1X * v2Y) - (v1Y * v2X));

                if (iCrossNullable == null && icross != 0)
                {
                    iCrossNullable = icross;
                }
                else if (icross != 0 && iCrossNullable != icross)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the parent and child relations of the polygons in a <paramref name="shape"/>.
        /// </summary>
        /// <param name="shape">The shape whose polygons are ordered.</param>
        public static void BuildPolygonHierarchy(ShapeData shape)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{EAB476A9-B28B-4533-8956-C9C19F83A4FD}");

            // Polygons are ordered by area, smallest first, so that among several covering
            // polygons the smallest can later be picked as the direct parent.
            var orderedPolygons = shape.Polygons.OrderBy(_ => _.SqlGeometry.STArea()).ToList();
            // Relations left over from an earlier run would otherwise mix with the new ones.
            ClearPolygonsRelations(orderedPolygons);

            for (var i = 0; i < shape.PolygonsCount; i++)
            {
                var currentPolygon = orderedPolygons[i];
                for (var j = 0; j < shape.PolygonsCount; j++)
                {
                    var childPolygon = orderedPolygons[j];
                    // Every polygon that mostly covers another is recorded as a possible parent.
                    // At this stage, a polygon nested two levels deep has both ancestors recorded.
                    if (childPolygon != currentPolygon && SqlGeometryHelper.IsMostlyCovered(currentPolygon.SqlGeometry, childPolygon.SqlGeometry))
                    {
                        childPolygon.IsOpening = true;
                        currentPolygon.ChildPolygons.Add(childPolygon);
                        childPolygon.PossibleParentPolygons.Add(currentPolygon);
                        childPolygon.ParentPolygon = currentPolygon;
                    }
                }
            }

            foreach (var childPolygon in orderedPolygons)
            {
                // The smallest possible parent is the nearest enclosing polygon. A polygon with no
                // possible parent gets null and stays top level.
                var parentPolygon = childPolygon.PossibleParentPolygons.OrderBy(_ => _.SqlGeometry.STArea()).FirstOrDefault();
                childPolygon.ParentPolygon = parentPolygon;
                // Leaves the child only in the child list of its chosen parent, so each polygon
                // has a single parent.
                foreach (var otherPolygon in orderedPolygons.Where(_ => _ != parentPolygon))
                {
                    otherPolygon.ChildPolygons.Remove(childPolygon);
                }
            }

            // Openings and outer boundaries alternate by depth. A polygon lying inside an opening
            // becomes an outer boundary again.
            orderedPolygons = FlattenOddDepthPolygons(orderedPolygons);
            shape.Clear();
            // The resulting order puts outer boundaries first. ContainsGeometry and ContainsPoint
            // read shape[0] as the outline and the rest as openings.
            shape.AddRange(orderedPolygons, false);
        }

        internal static List<PolygonData> FlattenOddDepthPolygons(IList<PolygonData> orderedPolygons)
        {
            var nodes = orderedPolygons.ToHierarchy(_ => _, _ => _.ParentPolygon).Flatten();
            foreach (var node in nodes.ToList())
            {
                // Nodes at odd depth are detached from their parent and marked as not an opening,
                // which makes them independent outer boundaries.
                if (node.Depth % 2 == 1)
                {
                    if (node.Parent != null)
                    {
                        node.Parent = null;
                        if (node.Entity.ParentPolygon != null)
                        {
                            node.Entity.ParentPolygon.ChildPolygons.Remove(node.Entity);
                        }

                        node.Entity.ParentPolygon = null;
                        node.Entity.IsOpening = false;
                    }
                }
            }

            // OrderBy is stable and false sorts before true, so outer boundaries come first with
            // their area order kept, followed by openings.
            return orderedPolygons.OrderBy(_ => _.IsOpening).ToList();
        }

        /// <summary>
        /// Finds the center Infrastructure.Data.Point.
        /// </summary>
        /// <param name="points">The polygon.</param>
        /// <returns>The center Point.</returns>
        public static Point GetCentroid(IEnumerable<Point> points)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{17D6F749-5AC9-46C7-8ECD-4A6F0C5FFCE7}");

            var polygonPoints = points.ToList();
            // At least 3 points are needed both before and after the closing point is removed.
            if (polygonPoints.Count() < 3)
            {
                throw new ValueOutOfRangeException("points", "{7602E08F-4C0D-404D-A83C-6FB6B00C4C76}", Component.Geometry, ErrorCode.ArgumentOutOfRange);
            }

            var originalPolygon = new List<Point>(polygonPoints);
            PointsConverter.RemoveClosingPoint(polygonPoints);
            var count = polygonPoints.Count();
            if (count < 3)
            {
                throw new ValueOutOfRangeException("points", "{52B5721A-50FB-4801-A27E-4C130793B1B6}", Component.Geometry, ErrorCode.ArgumentOutOfRange);
            }

            var result = new Point();
            // A triangle gives the exact centroid. For example, (0,0), (3,0) and (0,3) give (1,1).
            if (count == 3)
            {
                var firstPoint = polygonPoints[0];
                var secondPoint = polygonPoints[1];
                var thirdPoint = polygonPoints[2];
                result = new Point((firstPoint.X + secondPoint.X + thirdPoint.X) / 3, (firstPoint.Y + secondPoint.Y + thirdPoint.Y) / 3);
            }
            else
            {
                // With more than 3 points this does not compute the area centroid. It returns the
                // midpoint of the first pair of non-adjacent vertices whose midpoint lies strictly
                // inside the polygon and on no edge.
                var buildingPolygonGeometry = SqlGeometryHelper.CreateGeometry(polygonPoints, true);
                var segments = SegmentGeometry.BuildSegments(originalPolygon).ToList();
                var pointFound = false;
                for (var i = 0; i < polygonPoints.Count; i++)
                {
                    var firstPoint = polygonPoints[i];
                    for (var j = 0; j < polygonPoints.Count; j++)
                    {
                        var secondPoint = polygonPoints[j];
                        // Neighbouring indices are skipped, and so are pairs sharing an X or a Y,
                        // since those midpoints can fall on an axis-aligned edge.
                        if (Math.Abs(i - j) > 1 && firstPoint.X != secondPoint.X && firstPoint.Y != secondPoint.Y)
                        {
                            var pointMiddle = new Point((firstPoint.X + secondPoint.X) / 2, (firstPoint.Y + secondPoint.Y) / 2);
                            var pointMiddleGeometry = SqlGeometryHelper.CreateGeometry(pointMiddle);
                            // The edges are built from the list before the closing point was
                            // removed, so the closing edge is tested as well.
                            var isInside = !segments.Any(_ => SegmentGeometry.IsPointOnSegment(_, pointMiddle));
                            if (isInside && buildingPolygonGeometry.STContains(pointMiddleGeometry))
                            {
                                pointFound = true;
                                result = pointMiddle;
                                break;
                            }
                        }
                    }

                    if (pointFound)
                    {
                        break;
                    }
                }
            }

            // If no pair qualifies, the default Point is returned unchanged.
            return result;
        }

        /// <summary>
        /// Finds the center Infrastructure.Data.Point.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <returns>The center Point.</returns>
        public static Point GetCentroid(PolygonData polygon)
        {
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{AFBF9D44-E2F2-49E8-95E6-A77250D526E9}");

            if (polygon.Points2D.Count() < 3)
            {
                throw new ValueOutOfRangeException("PolygonGeometryData", "{64BE6FE1-721A-4910-BCD3-AF2F1937C0DE}", Component.Geometry);
            }

            // The last point is dropped here as the closing point. The list overload then tries to
            // remove a closing point again.
            return GetCentroid(polygon.Points2D.Take(polygon.Points2DCount - 1).ToList());
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The distance point.</param>
        /// <returns>The distance.</returns>
        public static double GetDistance(Point startPoint, Point endPoint)
        {
            var deltaY = endPoint.Y - startPoint.Y;
            var deltaX = endPoint.X - startPoint.X;
            return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
        }

        /// <summary>
        /// Finds the closest point to the point.
        /// </summary>
        /// <param name="allPoints">All points.</param>
        /// <param name="point">The point.</param>
        /// <returns>The Closest Infrastructure.Data.Point to the given Infrastructure.Data.Point.</returns>
        public static Point? GetNearestPoint(this IList<Point> allPoints, Point point)
        {
            return allPoints.GetNearestPoint(point, null);
        }

        /// <summary>
        /// Finds the closest point to the point.
        /// </summary>
        /// <param name="allPoints">All points.</param>
        /// <param name="point">The point.</param>
        /// <param name="maxDistance">The max distance.</param>
        /// <returns>The Closest Infrastructure.Data.Point to the given Infrastructure.Data.Point.</returns>
        public static Point? GetNearestPoint(this IList<Point> allPoints, Point point, double? maxDistance)
        {
            Guard.RequireNotNull(allPoints, "allPoints", Component.Infrastructure, "{79C25A71-77CB-43DD-B477-7FF546FB34EC}");
            double? smallestDistance = null;
            Point? closestPoint = null;

            // Squared values are compared so no square root is needed. A null maxDistance stays
            // null and disables the limit.
            var maxDistanceSquared = maxDistance * maxDistance;

            foreach (var cPoint in allPoints)
            {
                var distance = GetSquaredDistance(cPoint, point);
                // Points at or beyond maxDistance are skipped. On equal distances the first point
                // found wins.
                if (maxDistanceSquared.HasValue && distance >= maxDistanceSquared.Value || (smallestDistance.HasValue && distance >= smallestDistance.Value))
                {
                    continue;
                }

                smallestDistance = distance;
                closestPoint = cPoint;
            }

            // Null when the list is empty or every point lies at or beyond maxDistance.
            return closestPoint;
        }

        /// <summary>
        /// Finds the sequared distance.
        /// </summary>
        /// <param name="startPoint">The start Infrastructure.Data.Point.</param>
        /// <param name="endPoint">The end Infrastructure.Data.Point.</param>
        /// <returns>The sequared distance.</returns>
        public static double GetSquaredDistance(Point startPoint, Point endPoint)
        {
            var deltaY = endPoint.Y - startPoint.Y;
            var deltaX = endPoint.X - startPoint.X;
            return (deltaX * deltaX) + (deltaY * deltaY);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The distance point.</param>
        /// <returns>The distance.</returns>
        public static double GetDistance(Point3D startPoint, Point3D endPoint)
        {
            var deltaX = endPoint.X - startPoint.X;
            var deltaY = endPoint.Y - startPoint.Y;
            var deltaZ = endPoint.Z - startPoint.Z;
            return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY) + (deltaZ * deltaZ));
        }

        /// <summary>
        /// Determines if the shape contains the point.
        /// </summary>
        /// <param name="shape">The shape in which to check for the point.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        internal static bool ContainsGeometry(ShapeData shape, SqlGeometry point)
        {
            // shape[0] is taken as the outer boundary and every later polygon as an opening, in
            // the order BuildPolygonHierarchy leaves.
            bool cutOff = shape[0].SqlGeometry.STContains(point).Value;

            if (shape.PolygonsCount == 1)
            {
                return cutOff;
            }

            // if point is located outside all the openings, then it's validation is positive
            return cutOff && !shape.Polygons.Skip(1).Any(_ => _.SqlGeometry.STContains(point).Value);
        }

        /// <summary>
        /// Determines if the shape contains the point.
        /// </summary>
        /// <param name="shape">The shape in which to check for the point.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool ContainsPoint(ShapeData shape, Point point)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{A5913044-DA6D-47BE-8968-9D7D7C8D42C0}");
            if (!shape.Polygons.Any())
            {
                return false;
            }

            var pointGeometry = SqlGeometryHelper.CreateGeometry(point);
            return ContainsGeometry(shape, pointGeometry);
        }

        /// <summary>
        /// Determines if the shape contains the point.
        /// </summary>
        /// <param name="shape">The shape in which to check for the point.</param>
        /// <param name="point">The point. &#160;<see cref="Point" /></param>
        /// <returns>The <see cref="bool" />.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="shape" /> is <see langword="null" />
        /// </exception>
        public static bool IsPointOnShapeBoundary(ShapeData shape, Point point)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{A5913044-DA6D-47BE-8968-9D7D7C8D42C0}");

            // Points strictly inside count first. Only the outer polygon's edges are tested after
            // that, so points on an opening's edge are not accepted here.
            bool result = ContainsPoint(shape, point);
            if (result)
            {
                return true;
            }

            foreach (var segment in shape[0].Segments)
            {
                if (IsPointOnSegment(point, segment.StartPoint, segment.EndPoint))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if point is on the edge between start and end points
        /// </summary>
        /// <param name="point">The main point</param>
        /// <param name="startPoint">The start point</param>
        /// <param name="endPoint">The end point</param>
        /// <returns><see langword="true"/> if the point is on the edge, otherwise <see langword="false"/></returns>
        public static bool IsPointOnSegment(Point point, Point startPoint, Point endPoint)
        {
            // The cross-product tolerance is absolute, not a distance. The allowed distance from
            // the line is Tolerance divided by the segment length.
            double innerProduct = CrossProduct(startPoint, endPoint, point);
            if (Math.Abs(innerProduct) > Tolerance)
            {
                return false;
            }

            // A negative dot product means the point lies before startPoint.
            double dotProduct = DotProductAtPoint(startPoint, endPoint, point);
            if (dotProduct < 0)
            {
                return false;
            }

            double squaredlengthBA = Math.Pow(Distance2D(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y), 2);
            // A dot product beyond |BA|^2 means the point lies past endPoint.
            if (dotProduct > squaredlengthBA)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the selection polygon contains the shape.
        /// </summary>
        /// <param name="shape">The shape to check.</param>
        /// <param name="selectionPolygon">The selection polygon.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool ContainsPolygon(ShapeData shape, PolygonData selectionPolygon)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{C787DC57-7F51-4930-A029-E2C6B701A613}");
            Guard.RequireNotNull(selectionPolygon, "selectionPolygon", Component.Geometry, "{5EB1462A-ED42-4967-9194-BDF8E22A6717}");

            if (!shape.Polygons.Any())
            {
                return false;
            }

            // Only the first polygon, the outline, is tested. Openings do not affect the result.
            return selectionPolygon.SqlGeometry.STContains(shape[0].SqlGeometry).Value;
        }

        /// <summary>
        /// Generates a list of vertices of a circular polygon.
        /// </summary>
        /// <param name="origin">Polygon center point.</param>
        /// <param name="radius">Polygon radius.</param>
        /// <param name="numberOfSides">Polygon number of sides, minimum value 3.</param>
        /// <param name="close">Specifies if last vertex should be generated as a duplicate of first vertex.</param>
        /// <returns>A list of points.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateRegularPolygon3D(Point3D origin, double radius, int numberOfSides, bool close)
        {
            // Rotation 0. Note the different parameter order of the overload this forwards to.
            return CreateRegularPolygon3D(origin, radius, numberOfSides, 0, close);
        }

        /// <summary>
        /// Generates a list of vertices of a circular polygon.
        /// </summary>
        /// <param name="origin">Polygon center point.</param>
        /// <param name="radius">Polygon radius.</param>
        /// <param name="numberOfSides">Polygon number of sides, minimum value 3.</param>
        /// <param name="close">Specifies if last vertex should be generated as a duplicate of first vertex.</param>
        /// <param name="circleAngleInRadians">The polygon rotation angle.</param>
        /// <returns>A list of points.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateRegularPolygon3D(Point3D origin, double radius, int numberOfSides, bool close, double circleAngleInRadians)
        {
            return CreateRegularPolygon3D(origin, radius, numberOfSides, circleAngleInRadians, close);
        }

        /// <summary>
        /// Generates a closed list of vertices of a circular polygon.
        /// </summary>
        /// <param name="origin">Polygon center point.</param>
        /// <param name="radius">Polygon radius.</param>
        /// <param name="numberOfSides">Polygon number of sides, minimum value 3.</param>
        /// <returns>A list of points.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateRegularPolygon3D(Point3D origin, double radius, int numberOfSides)
        {
            return CreateRegularPolygon3D(origin, radius, numberOfSides, 0, true);
        }

        /// <summary>
        /// Generates a list of vertices of a circular polygon.
        /// </summary>
        /// <param name="origin">Polygon center point.</param>
        /// <param name="radius">Polygon radius.</param>
        /// <param name="numberOfSides">Polygon number of sides, minimum value 3.</param>
        /// <param name="circleAngleInRadians">The polygon rotation angle.</param>
        /// <param name="close">Specifies if last vertex should be generated as a duplicate of first vertex.</param>
        /// <returns>A list of points.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point> CreateRegularPolygon(Point origin, double radius, int numberOfSides, double circleAngleInRadians, bool close)
        {
            if (radius <= 0)
            {
                throw new ValueOutOfRangeException("radius", "{9E54736A-51ED-4732-98DE-7252958A570F}", Component.Geometry);
            }

            if (numberOfSides < 3)
            {
                throw new ValueOutOfRangeException("numberOfSides", "{58FD9ED3-063B-4474-ACCB-ABB2359694D8}", Component.Geometry);
            }

            // numberOfSides + 2 leaves room for the optional closing point.
            List<Point> vertices = new List<Point>(numberOfSides + 2);

            double centralAngleInRadians = 2 * Math.PI / numberOfSides;

            double cx = origin.X;
            double cy = origin.Y;

            // Counting i down from numberOfSides - 1 produces the vertices clockwise. For 4 sides
            // with radius 1 and angle 0, the order is (0,-1), (-1,0), (0,1), (1,0).
            for (int i = numberOfSides - 1; i >= 0; i--)
            {
                double xValue = cx + (radius * Math.Cos(i * centralAngleInRadians + circleAngleInRadians));
                double yValue = cy + (radius * Math.Sin(i * centralAngleInRadians + circleAngleInRadians));
                vertices.Add(new Point(xValue, yValue));
            }

            if (close)
            {
                // The closing point repeats the first vertex, so a closed list has numberOfSides +
                // 1 entries.
                vertices.Add(vertices[0]);
            }

            return vertices;
        }

        /// <summary>
        /// Generates a list of vertices of a circular polygon.
        /// </summary>
        /// <param name="origin">Polygon center point.</param>
        /// <param name="radius">Polygon radius.</param>
        /// <param name="numberOfSides">Polygon number of sides, minimum value 3.</param>
        /// <param name="circleAngleInRadians">The polygon rotation angle.</param>
        /// <param name="close">Specifies if last vertex should be generated as a duplicate of first vertex.</param>
        /// <returns>A list of points at the height of the origin.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateRegularPolygon3D(Point3D origin, double radius, int numberOfSides, double circleAngleInRadians, bool close)
        {
            if (radius <= 0)
            {
                throw new ValueOutOfRangeException("radius", "{FE8A6385-36DA-4EAA-B4DA-1EC5CC479B4E}", Component.Geometry);
            }

            if (numberOfSides < 3)
            {
                throw new ValueOutOfRangeException("numberOfSides", "{8671A124-2966-426B-A8B8-FAD0BD4F4AFD}", Component.Geometry);
            }

            List<Point3D> vertices = new List<Point3D>();

            double centralAngleInRadians = 2 * Math.PI / numberOfSides;

            double cx = origin.X;
            double cy = origin.Y;

            // Same clockwise order as CreateRegularPolygon. Every vertex takes origin.Z.
            for (int i = numberOfSides - 1; i >= 0; i--)
            {
                double xValue = cx + (radius * Math.Cos(i * centralAngleInRadians + circleAngleInRadians));
                double yValue = cy + (radius * Math.Sin(i * centralAngleInRadians + circleAngleInRadians));
                vertices.Add(new Point3D(xValue, yValue, origin.Z));
            }

            if (close)
            {
                vertices.Add(vertices[0]);
            }

            return vertices;
        }

        /// <summary>
        /// Calculates the Point
        /// </summary>
        /// <param name="point">The base point.</param>
        /// <param name="radius">The Radius.</param>
        /// <param name="angle">The angle.</param>
        /// <returns> The <see cref="Point"/>.</returns>
        public static Point OffsetPoint(Point point, double radius, double angle)
        {
            double x = point.X;
            double y = point.Y;
            // angle is in radians here. OffsetPointDegrees converts degrees before calling this.
            var xPoint = x + (radius * Math.Cos(angle));
            var yPoint = y + (radius * Math.Sin(angle));

            return new Point(xPoint, yPoint);
        }

        /// <summary>
        /// Calculates the Point
        /// </summary>
        /// <param name="point">The base point.</param>
        /// <param name="radius">The Radius.</param>
        /// <param name="angle">The angle.</param>
        /// <returns> The <see cref="Point"/>.</returns>
        public static Point OffsetPointDegrees(Point point, double radius, double angle)
        {
            return OffsetPoint(point, radius, DegreesToRadians(angle));
        }

        /// <summary>
        /// Gets the area of the rectangle between two points in 2D.
        /// </summary>
        /// <param name="point1">The start Infrastructure.Data.Point.</param>
        /// <param name="point2">The end Infrastructure.Data.Point.</param>
        /// <returns>The area.</returns>
        public static double GetRectangleArea(Point3D point1, Point3D point2)
        {
            var deltaX = Math.Abs(point2.X - point1.X);

            var deltaY = Math.Abs(point2.Y - point1.Y);

            // The area is rounded by CoordinateComparer, so very thin rectangles can round to 0
            // and be rejected by IsValidRectangle.
            return CoordinateComparer.Round(deltaX * deltaY);
        }

        /// <summary>
        /// Checks if the points are different enough in 2D.
        /// </summary>
        /// <param name="firstPoint">The start Infrastructure.Data.Point.</param>
        /// <param name="secondPoint">The end Infrastructure.Data.Point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsValidRectangle(Point3D firstPoint, Point3D secondPoint)
        {
            // The points must differ in both X and Y and give a non-zero rounded area. Z is
            // ignored.
            return Point3D.NotEqualXY(firstPoint, secondPoint)
                && firstPoint.X != secondPoint.X
                && firstPoint.Y != secondPoint.Y
                && GetRectangleArea(firstPoint, secondPoint) > 0;
        }

        /// <summary>
        /// Gets the points representing a rectangle in 3D space where rectangle is built be the bring the points to the same height.
        /// </summary>
        /// <param name="firstPoint">The first point.</param>
        /// <param name="secondPoint">The second point.</param>
        /// <returns>The points representing the rectangle.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateBoxTriangles(Point3D firstPoint, Point3D secondPoint)
        {
            List<Point3D> result = new List<Point3D>();
            if (!IsValidRectangle(firstPoint, secondPoint))
            {
                // An empty list is returned when the two points do not span a rectangle.
                return result;
            }

            // The rectangle is axis aligned and lies in the plane of firstPoint.Z, whatever Z
            // secondPoint has.
            var rectangleDiagonal = Point3D.Subtract(secondPoint, firstPoint);

            Point3D third = new Point3D(firstPoint.X, firstPoint.Y + rectangleDiagonal.Y, firstPoint.Z);
            Point3D fourth = new Point3D(firstPoint.X + rectangleDiagonal.X, firstPoint.Y + rectangleDiagonal.Y, firstPoint.Z);
            Point3D forth = new Point3D(firstPoint.X + rectangleDiagonal.X, firstPoint.Y, firstPoint.Z);

            // The eight points form four pairs, each pair one edge: third-fourth,
            // firstPoint-third, firstPoint-forth, forth-fourth.
            result.Add(third);
            result.Add(fourth);
            result.Add(firstPoint);
            result.Add(third);
            result.Add(firstPoint);
            result.Add(forth);
            result.Add(forth);
            result.Add(fourth);

            return result;
        }

        /// <summary>
        /// Gets the points representing a rectangle in 2D space given the first point and the opposite one.
        /// </summary>
        /// <param name="point1">The first point.</param>
        /// <param name="point2">The second point.</param>
        /// <returns>The points representing the rectangle. First and the last are the same.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateRectangleOutline(Point3D point1, Point3D point2)
        {
            List<Point3D> result = new List<Point3D>();
            if (!IsValidRectangle(point1, point2))
            {
                return result;
            }

            // Starting from the minimum corner, the outline runs counterclockwise and is closed.
            // Its Z is the smaller of the two Z values.
            var firstPoint = new Point3D(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Min(point1.Z, point2.Z));
            var width = Math.Abs(point1.X - point2.X);
            var height = Math.Abs(point1.Y - point2.Y);

            result.Add(firstPoint);
            result.Add(new Point3D(firstPoint.X + width, firstPoint.Y, firstPoint.Z));
            result.Add(new Point3D(firstPoint.X + width, firstPoint.Y + height, firstPoint.Z));
            result.Add(new Point3D(firstPoint.X, firstPoint.Y + height, firstPoint.Z));
            result.Add(firstPoint);

            return result;
        }

        /// <summary>
        /// Calculates each wall line in a polygon.
        /// </summary>
        /// <param name="firstPoint">The start Point.</param>
        /// <param name="secondPoint">The end Point.</param>
        /// <returns>The list of point which form the wall polygon.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point3D> CreateLinePolygon(Point3D firstPoint, Point3D secondPoint)
        {
            List<Point3D> result = new List<Point3D>();
            // Points equal in X and Y give an empty list.
            if (Point3D.EqualXY(firstPoint, secondPoint))
            {
                return result;
            }

            // A precision issue sometimes result in a wrong polygon that translates in a wrong geometria for this line.
            var lineAxisOffset = 0.001;

            // check types of lines - horizontal,vertical or crooked
            if (firstPoint.X == secondPoint.X)
            {
                result.Add(firstPoint);
                result.Add(new Point3D(firstPoint.X + lineAxisOffset, firstPoint.Y, firstPoint.Z));
                result.Add(new Point3D(firstPoint.X + lineAxisOffset, secondPoint.Y, secondPoint.Z));
                result.Add(secondPoint);
                result.Add(firstPoint);
            }
            else if (firstPoint.Y == secondPoint.Y)
            {
                result.Add(firstPoint);
                result.Add(secondPoint);
                result.Add(new Point3D(secondPoint.X, secondPoint.Y + lineAxisOffset, secondPoint.Z));
                result.Add(new Point3D(firstPoint.X, firstPoint.Y + lineAxisOffset, firstPoint.Z));
                result.Add(firstPoint);
            }
            else
            {
                // Find the angle between point in order to generate the propper polygon
                Point f = PointsConverter.ToPoint2D(firstPoint);
                Point s = PointsConverter.ToPoint2D(secondPoint);
                // Ordering the points by X keeps the side the offset goes to independent of the
                // input direction.
                if (f.X > s.X)
                {
                    MiscExtensions.Swap(ref f, ref s);
                }

                var currentLine = new LineEquation(f, s);
                // When |A| is below 0.1, a much smaller offset is used.
                if (Math.Abs(currentLine.A) < 0.1)
                {
                    lineAxisOffset = 0.000001;
                }

                // The offset's sign is flipped when A is positive.
                if (Math.Sign(currentLine.A) > 0)
                {
                    lineAxisOffset = -lineAxisOffset;
                }

                var polyPoints = new List<Point>();
                polyPoints.Add(f);
                polyPoints.Add(s);
                polyPoints.Add(currentLine.GetPointOnLine(s).SetX(s.X + lineAxisOffset));
                polyPoints.Add(currentLine.GetPointOnLine(f).SetX(f.X + lineAxisOffset));
                polyPoints.Add(f);

                // The 2D points are converted back to 3D. The input Z values are not carried over
                // here.
                result.AddRange(polyPoints.Select(_ => PointsConverter.ToPoint3D(_)));
            }

            return result;
        }

        /// <summary>
        /// Creates a polygon from points.
        /// </summary>
        /// <param name="points">The points to be converted to a polygon.</param>
        /// <returns>The new polygon.</returns>
        public static PolygonData CreatePolygon(params Point[] points)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{B290AA4D-F636-4049-9CB0-E9EB69D5F4D3}");

            var point3DCollection = PointsConverter.ToPoints3D(points);

            return new PolygonData(point3DCollection);
        }

        /// <summary>
        /// Gets the intersections of the segment with the polygons.
        /// </summary>
        /// <param name="polygons">The polygons.</param>
        /// <param name="segment">The segment.</param>
        /// <returns>A list of points.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point> GetSegmentIntersections(IEnumerable<PolygonData> polygons, SegmentData segment)
        {
            Guard.RequireNotNull(polygons, "polygons", Component.Geometry, "{7AB251A8-C782-4783-911F-77E3E40408F9}");
            Guard.RequireNotNull(segment, "segment", Component.Geometry, "{9D6C9EF8-DB29-4D90-9AEA-57BCE6413B79}");

            return polygons.SelectMany(polygon => polygon.Segments.Select(polygonSegment => SegmentGeometry.FindIntersection(segment, polygonSegment))).Where(_ => _.HasValue).Select(_ => _.Value).ToList();
        }

        /// <summary>
        /// Determines whether the specified <paramref name="point" /> is container in the specified <paramref name="rectangleBoundingBox" /> within certain
        /// <paramref name="tolerance" />.
        /// </summary>
        /// <param name="rectangleBoundingBox">The rectangle bounding box.</param>
        /// <param name="point">The point.</param>
        /// <param name="tolerance">The tolerance to check.</param>
        /// <returns><c>true</c> if the <paramref name="rectangleBoundingBox" /> contains the specified <paramref name="point" />; otherwise, <c>false</c>.</returns>
        public static bool IsSquareInsideBoundingBox(BoundingBoxDataLight rectangleBoundingBox, Point point, double tolerance)
        {
            // The point and its four neighbours at distance tolerance along X and Y must all be
            // inside the box.
            return IsPointInsideBoundingBox(rectangleBoundingBox, point) && IsPointInsideBoundingBox(rectangleBoundingBox, new Point(point.X - tolerance, point.Y)) &&
                   IsPointInsideBoundingBox(rectangleBoundingBox, new Point(point.X + tolerance, point.Y)) &&
                   IsPointInsideBoundingBox(rectangleBoundingBox, new Point(point.X, point.Y - tolerance)) &&
                   IsPointInsideBoundingBox(rectangleBoundingBox, new Point(point.X, point.Y + tolerance));
        }

        /// <summary>
        /// Checks if the rectangle size contains the given point.
        /// </summary>
        /// <param name="workspaceSize">The workspace.</param>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPointInsideBoundingBox(BoundingBoxDataLight workspaceSize, Point point)
        {
            Guard.RequireNotNull(workspaceSize, "workspaceSize", Component.Geometry, "{12591C2A-3A99-40B2-95E6-724DDAB330D6}");

            return workspaceSize.Contains(point);
        }

        /// <summary>
        /// Determines whether the specified polygon contains a point.
        /// </summary>
        /// <param name="points">A sequence of points that define a polygon.</param>
        /// <param name="pointCount">The point count.</param>
        /// <param name="point">The point to be tested.</param>
        /// <returns>True if the polygon contains the given point, otherwise false.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "It is a link.")]
        public static bool IsPointInPolygon(IReadOnlyList<Point> points, int pointCount, Point point)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{ABD0C485-D56B-4B06-BCB2-CA6A994ADD43}");
            bool oddNodes = false;
            var x = point.X;
            var y = point.Y;
            var i = 0;
            // This is an even-odd ray cast toward +X. Only the first pointCount entries are used,
            // with j trailing i so that the edge from the last point back to the first is
            // included.
            var j = pointCount - 1;
            while (i < pointCount)
            {
                var iPoint = points[i];
                var jPoint = points[j];
                var yi = iPoint.Y;
                var yj = jPoint.Y;
                var xi = iPoint.X;
                var xj = jPoint.X;

                // The first test requires the edge to cross the horizontal through y, which also
                // guarantees yj != yi before the division. The second test checks that the
                // crossing lies right of the point.
                if (((yi > y) != (yj > y)) && (x < (((((xj - xi) * (y - yi)) / (yj - yi)) + xi))))
                {
                    oddNodes = !oddNodes;
                }

                j = i++;
            }

            return oddNodes;
        }

        /// <summary>
        /// Determines whether the second polygon contains the first polygon.
        /// </summary>
        /// <param name="firstPolygon">The first polygon.</param>
        /// <param name="secondPolygon">The second polygon.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsPolygonInside(PolygonData firstPolygon, PolygonData secondPolygon)
        {
            Guard.RequireNotNull(firstPolygon, "firstPolygon", Component.Geometry, "{D5B1F9CC-8F5E-4083-9EDE-7D527A469310}");
            Guard.RequireNotNull(secondPolygon, "secondPolygon", Component.Geometry, "{8137A527-E589-46E0-A612-1E243BE45ED6}");

            // The argument order is reversed: the second polygon is tested as the one that mostly
            // covers the first.
            return SqlGeometryHelper.IsMostlyCovered(secondPolygon.SqlGeometry, firstPolygon.SqlGeometry);
        }

        /// <summary>
        /// Determines whether the specified polygon is inside one of the polygons within polygon data enumerable.
        /// </summary>
        /// <param name="polygon">The polygon.</param>
        /// <param name="otherPolygons">The other polygons.</param>
        /// <returns>The <see cref="bool" />.</returns>
        public static bool IsInsideAny(PolygonData polygon, IEnumerable<PolygonData> otherPolygons)
        {
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{E7CBD81F-9A1F-4FEE-8FFD-EBBC1D6A03D3}");
            Guard.RequireNotNull(otherPolygons, "otherPolygons", Component.Geometry, "{CA363D92-D246-4511-89B3-BD0F17076025}");
            foreach (var otherPolygon in otherPolygons)
            {
                if (IsPolygonInside(polygon, otherPolygon))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Filters the collinear in order to modify the path for planer cutting.
        /// </summary>
        /// <param name="points">The list of points.</param>
        /// <param name="tolerance">The tolerance for collinearity.</param>
        /// <returns>A list of filtered points.</returns>
        public static List<Point> RemoveDuplicatePoints(IList<Point> points, double tolerance = Tolerance)
        {
            // The first and last points are always kept by the filter, so collinearity at the
            // start point itself is not checked on this pass.
            List<Point> filteredPoints = Filter2DCollinearPoints(points, tolerance);
            if (filteredPoints.Count > 3)
            {
                // Need to make sure that the first point is inequal to the last one before shifting.
                bool wasModified = false;
                // When the list is closed, the closing point is removed before rotating, so that
                // the duplicate is not moved into the middle.
                if (filteredPoints.First().Equals(filteredPoints.Last()))
                {
                    wasModified = true;
                    filteredPoints.RemoveAt(filteredPoints.Count - 1);
                }

                // Rotating by two places the old start point in the middle of the list, so the
                // second pass can remove it if it is collinear.
                filteredPoints = filteredPoints.Shift(2).ToList();

                if (wasModified)
                {
                    // The loop is closed again with the new first point.
                    filteredPoints.Add(filteredPoints.First());
                }

                filteredPoints = Filter2DCollinearPoints(filteredPoints, tolerance);
            }

            return filteredPoints;
        }

        private static List<T> Shift<T>(this List<T> items, int count)
        {
            // Moves the first count items to the end. For example, [a,b,c,d] shifted by 2 becomes
            // [c,d,a,b].
            return items.Skip(count).Concat(items.Take(count)).ToList();
        }

        private static List<Point> Filter2DCollinearPoints(IList<Point> points, double tolerance)
        {
            // At least one point is required, since points[0] is read unconditionally.
            int numberOfPoints = points.Count;
            List<Point> result = new List<Point>();
            result.Add(points[0]);

            int pointIndex = 0;
            int middlePointIndex = 1;
            int lastPointIndex = 2;
            Point start = points[pointIndex];

            for (; lastPointIndex < numberOfPoints; lastPointIndex++)
            {
                var middlePoint = points[middlePointIndex];
                var end = points[lastPointIndex];

                // A middle point is dropped when it is collinear within tolerance with the last
                // kept point and the next point. Tolerance is measured from the last kept point,
                // not the previous input point.
                if (!SegmentGeometry.IsCollinearWithin(start, middlePoint, end, tolerance))
                {
                    result.Add(middlePoint);
                    pointIndex = middlePointIndex;
                    start = points[pointIndex];
                }

                middlePointIndex++;
            }

            // The last input point is always kept, even when it matches the first.
            result.Add(points[numberOfPoints - 1]);

            return result;
        }

        /// <summary>
        /// Clears the relations between the polygons.
        /// </summary>
        /// <param name="shape">The polygons.</param>
        private static void ClearPolygonsRelations(IEnumerable<PolygonData> shape)
        {
            foreach (var polygon in shape)
            {
                polygon.ParentPolygon = null;
                polygon.IsOpening = false;
                polygon.ChildPolygons.Clear();
                polygon.PossibleParentPolygons.Clear();
            }
        }
    }
}
