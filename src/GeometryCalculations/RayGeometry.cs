/*
 * Intersection tests for rays and segments in 2D and 3D, plus small vector helpers. The tests
 * share Dot and Cross. Dot snaps results under Tolerance to zero, so near-parallel cases in the
 * line and triangle tests are reported as misses. The sphere and box tests report where the ray
 * enters, and the angle helpers convert between XY directions and degrees.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

using System;
using System.Diagnostics.CodeAnalysis;

namespace GeometryCalculations
{
    internal static class RayGeometry 
    {
        /// <summary>
        /// One value drives Dot's snapping, the parallel and determinant tests and the barycentric
        /// margins, so changing it shifts all of them at once.
        /// </summary>
        private const double Tolerance = 0.0001;
        public static Vector3D2 Perpendicular(Vector3D2 vector)
        {
            // Rotates the XY part a quarter turn counterclockwise and keeps Z; for example, (1, 0,
            // 5) becomes (0, 1, 5).
            return new Vector3D2(
                -1 * vector.Y,
                1 * vector.X,
                1 * vector.Z);
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1021:AvoidOutParameters",
            MessageId = "4#")]
        public static bool RayHitsLineParameter(
            Vector3D2 origin,
            Vector3D2 direction,
            Vector3D2 normal,
            Vector3D2 linePoint,
            out double parameter)
        {
            parameter = 0;
            // When normal·direction is near zero, the ray runs along the line and the division
            // below has no usable result, so the call reports a miss.
            var denominator = Dot(normal, direction);
            if (Math.Abs(denominator) > Tolerance)
            {
                var offset = Vector3D2.Subtract(linePoint, origin);
                // The parameter is t = ((linePoint - origin)·normal) / (normal·direction). It
                // stays in the out parameter even when the range check below fails.
                parameter = Dot(offset, normal) / denominator;
                // Only a t strictly between origin and origin + direction counts, with margins of
                // 0.0001 and 0.9999, so a touch at either end is a miss; t = 0.5 hits and t = 1
                // does not.
                if (parameter >= Tolerance && parameter <= 0.9999)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1021:AvoidOutParameters",
            MessageId = "5#")]
        public static bool RayIntersectsTriangle(
            Point3D origin,
            Vector3D2 direction,
            Point3D vertex0,
            Point3D vertex1,
            Point3D vertex2,
            out double distance)
        {
            distance = 0;
            // This is the Möller–Trumbore test: two edges from vertex0, and the determinant
            // edge1·(direction × edge2).
            var edge1 = new Vector3D2(vertex1.X - vertex0.X, vertex1.Y - vertex0.Y, vertex1.Z - vertex0.Z);
            var edge2 = new Vector3D2(vertex2.X - vertex0.X, vertex2.Y - vertex0.Y, vertex2.Z - vertex0.Z);
            var pVector = Cross(direction, edge2);
            var determinant = Dot(edge1, pVector);
            // A determinant near zero means the ray is parallel to the triangle's plane. This
            // check runs before the vertex tests, so even a vertex lying on such a ray gives a
            // miss.
            if (determinant > -Tolerance && determinant < Tolerance)
            {
                return false;
            }

            var inverseDeterminant = 1 / determinant;
            // A vertex lying exactly along the ray counts as a hit before the barycentric test;
            // distance is then the vertex's distance from the origin in lengths of direction.
            if (IsVertexOnRay(origin, direction, vertex0, out distance))
            {
                return true;
            }

            if (IsVertexOnRay(origin, direction, vertex1, out distance))
            {
                return true;
            }

            if (IsVertexOnRay(origin, direction, vertex2, out distance))
            {
                return true;
            }

            // u and v are the barycentric coordinates of the hit. The margins of 0.0001 on each
            // bound let hits lying right on an edge count.
            var tVector = new Vector3D2(origin.X - vertex0.X, origin.Y - vertex0.Y, origin.Z - vertex0.Z);
            var u = Dot(tVector, pVector) * inverseDeterminant;
            if (u >= -Tolerance && u <= 1.0001)
            {
                var qVector = Cross(tVector, edge1);
                var v = Dot(direction, qVector) * inverseDeterminant;
                if (v >= -Tolerance && ((u + v) <= 1.0001))
                {
                    // distance is the ray parameter t, measured in lengths of direction, so it is
                    // negative for a triangle behind the origin.
                    distance = Dot(edge2, qVector) * inverseDeterminant;
                    return true;
                }

                return false;
            }

            return false;
        }

        [SuppressMessage(
        "Microsoft.Design",
        "CA1021:AvoidOutParameters",
        MessageId = "4#")]
        public static bool SegmentIntersection2D(
            Point firstStart,
            Point firstEnd,
            Point secondStart,
            Point secondEnd,
            out Point intersection)
        {
            var firstOrigin = firstStart;
            // The direction vectors span each whole segment, so parameters 0 and 1 are its
            // endpoints.
            var firstDirection = new Vector(firstEnd.X - firstStart.X, firstEnd.Y - firstStart.Y);
            var secondOrigin = secondStart;
            var secondDirection = new Vector(secondEnd.X - secondStart.X, secondEnd.Y - secondStart.Y);

            intersection = new Point(0, 0);

            // The exact zero test, with no tolerance, also catches collinear segments, which never
            // report an overlap point.
            if (PerpDot(firstDirection, secondDirection) == 0) // line is parallel 
            {
                return false;
            }

            // Example: (0,0)-(2,0) against (1,-1)-(1,1). The perp-dot of directions (2,0) and
            // (0,2) is 4, and the offset (1,-1) gives both parameters 0.5, so the hit is (1,0).
            var firstParameter = PerpDot(new Vector(secondOrigin.X - firstOrigin.X, secondOrigin.Y - firstOrigin.Y), secondDirection) / PerpDot(firstDirection, secondDirection);
            var secondParameter = PerpDot(new Vector(secondOrigin.X - firstOrigin.X, secondOrigin.Y - firstOrigin.Y), firstDirection) / PerpDot(firstDirection, secondDirection);

            // The inclusive bounds make segments that only touch at an endpoint count as
            // intersecting.
            if (firstParameter >= 0 && firstParameter <= 1 && secondParameter >= 0 && secondParameter <= 1)
            {
                intersection = firstOrigin + Vector.Multiply(firstParameter, firstDirection);
                return true;
            }

            return false;
        }
        [SuppressMessage(
            "Microsoft.Design",
            "CA1021:AvoidOutParameters",
            MessageId = "4#")]
        public static bool RaySphereEntry(
            Point3D origin,
            Vector3D2 direction,
            Point3D center,
            double radius,
            out Point3D hitPoint)
        {

            hitPoint = new Point3D(0, 0, 0);
            // A unit direction makes projection a true length along the ray, so projection -
            // halfChord below is a distance.
            direction.Normalize();
            Vector3D2 toCenter = new Vector3D2(center.X - origin.X, center.Y - origin.Y, center.Z - origin.Z);
            double projection = Dot(toCenter, direction);
            // The center projects behind the origin, which counts as a miss even when the origin
            // lies inside the sphere.
            if (projection < 0) { return false; }

            // This is the squared distance from the center to the ray's line, by Pythagoras.
            double distanceSquared = Dot(toCenter, toCenter) - projection * projection;

            if (distanceSquared > radius * radius) return false;
            double halfChord = Math.Sqrt(radius * radius - distanceSquared);

            // The nearer of the two crossings is used. For origin (0,0,0), direction (1,0,0),
            // center (5,0,0) and radius 2, projection is 5 and halfChord is 2, so the hit is
            // (3,0,0).
            hitPoint = Point3D.Add(origin, Vector3D2.Multiply(projection - halfChord, direction));
            return true;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1021:AvoidOutParameters",
            MessageId = "4#")]
        public static bool RayBoxEntry(
            Point3D origin,
            Vector3D2 direction,
            Point3D minimum,
            Point3D maximum,
            out double hitZ)
        {
            hitZ = 0;
            // Slab method: each axis gives entry and exit parameters, swapped when the direction
            // component is negative. A zero component divides to infinities, so that axis sets no
            // limit when the origin lies between its planes.
            double tMin = (minimum.X - origin.X) / direction.X;
            double tMax = (maximum.X - origin.X) / direction.X;
            if (tMin > tMax) { Swap(ref tMin, ref tMax); }

            double tyMin = (minimum.Y - origin.Y) / direction.Y;
            double tyMax = (maximum.Y - origin.Y) / direction.Y;
            if (tyMin > tyMax) { Swap(ref tyMin, ref tyMax); }

            // The X and Y intervals do not overlap, so the ray misses the box; otherwise they are
            // narrowed to their overlap.
            if (tMin > tyMax || tyMin > tMax)
            {
                return false;
            }

            if (tyMin > tMin) { tMin = tyMin; }
            if (tyMax < tMax) { tMax = tyMax; }

            double tzMin = (minimum.Z - origin.Z) / direction.Z;
            double tzMax = (maximum.Z - origin.Z) / direction.Z;
            if (tzMin > tzMax) { Swap(ref tzMin, ref tzMax); }
            if (tMin > tzMax || tzMin > tMax)
            {
                return false;
            }

            if (tzMin > tMin) { tMin = tzMin; }
            if (tzMax < tMax) { tMax = tzMax; }
            // The whole box lies behind the origin.
            if (tMax < 0)
            {
                return false;
            }

            // This is Z at the entry parameter tMin. When the origin is inside the box, tMin is
            // negative and the point lies behind the origin.
            hitZ = Point3D.Add(origin, Vector3D2.Multiply(tMin, direction)).Z;
            return true;

        }

        public static double Dot(Vector3D2 first, Vector3D2 second)
        {
            double result = first.X * second.X + first.Y * second.Y + first.Z * second.Z;
            // Snapping tiny results to exactly zero is what lets callers treat nearly
            // perpendicular vectors as perpendicular.
            if (Math.Abs(result) < Tolerance)
            {
                return 0;
            }

            return result;
        }

        public static Vector3D2 Cross(Vector3D2 first, Vector3D2 second)
        {
            // Standard cross product; for example, X × Y gives Z.
            var x = first.Y * second.Z - first.Z * second.Y;
            var y = first.Z * second.X - first.X * second.Z;
            var z = first.X * second.Y - first.Y * second.X;

            return new Vector3D2(x, y, z);
        }

        public static double PlanarAngleDegrees(Vector3D2 direction)
        {
            // Z is dropped, so only the XY heading is measured.
            var v = new Vector3D2(direction.X, direction.Y, 0);

            var angle = Math.Atan2(v.Y, v.X) / Math.PI * 180;
            // Atan2 returns values in (-180, 180], and negatives are shifted up; for example,
            // (0,-1) gives -90 and then 270.
            if (angle < 0)
            {
                angle += 360;
            }

            return angle;
        }

        public static Vector3D2 DirectionFromAngle(double angle)
        {
            // The C# remainder keeps the sign, so -90 stays -90 and is not caught by the 270 case.
            angle %= 360;
            // The tangent is unbounded at 90 and 270 degrees, so those exact headings return their
            // unit vectors directly.
            if (angle == 90)
            {
                return new Vector3D2(0, 1, 0);
            }

            if (angle == 270)
            {
                return new Vector3D2(0, -1, 0);
            }

            angle = angle * Math.PI / 180;

            var slope = Math.Tan(angle);
            var offset = 0;
            // x is negative in the second and third quadrants, for positive angles and their
            // negative equivalents, and y is the tangent times that sign. For 135 degrees: tan is
            // -1 and xSign is -1, so y is 1, giving (-1,1)/√2 after normalizing.
            var xSign = (angle > Math.PI / 2 && angle < 3 * Math.PI / 2) || (angle < -Math.PI / 2 && angle > -3 * Math.PI / 2) ? -1.0 : 1.0;
            var y = slope * xSign + offset;

            var v = new Vector3D2(xSign, y, 0);
            v.Normalize();
            return v;
        }
        private static void Swap(ref double first, ref double second)
        {
            var temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// This is the z part of the 2D cross product, which is zero for parallel vectors.
        /// </summary>
        private static double PerpDot(Vector first, Vector second)
        {
            return ((first.X * second.Y) - (first.Y * second.X));
        }

        private static bool IsVertexOnRay(Point3D origin, Vector3D2 direction, Point3D vertex, out double distance)
        {
            // A vertex matches only when the vector from origin to vertex points the same way as
            // direction, so a vertex behind the origin is not matched.
            if (HaveSameDirection(direction, new Vector3D2(vertex.X - origin.X, vertex.Y - origin.Y, vertex.Z - origin.Z)))
            {
                // Dividing by the direction's length puts the value in the same units as the
                // Möller–Trumbore t.
                distance = GeometryHelper.GetDistance(origin, vertex) / direction.Length;
                return true;
            }

            distance = 0;
            return false;
        }

        /// <summary>
        /// The unit vectors are compared as points: the same direction gives a distance near 0 and
        /// the opposite direction gives 2, and anything under Tolerance counts as the same.
        /// </summary>
        private static bool HaveSameDirection(Vector3D2 first, Vector3D2 second)
        {
            first.Normalize();
            second.Normalize();
            var p1 = new Point3D(first.X, first.Y, first.Z);
            var p2 = new Point3D(second.X, second.Y, second.Z);

            return (GeometryHelper.GetDistance(p1, p2) < Tolerance);
        }
    }
}
