/*
 * Static 2D vector helpers over NetTopologySuite coordinates for snapping a point onto a line or
 * segment. Distance gives the point-to-segment distance, or null for a zero-length segment.
 * CalculateClosestPointOnSegment uses that distance, compared through CoordinateComparer, to
 * choose between the perpendicular foot from CalculateClosestPointOnLine and the nearer endpoint.
 */
using GeometryCalculations;
using NetTopologySuite.Geometries;
using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    public static class NtsGeometry
    {
        public static Coordinate Subtract(Coordinate coordinateA, Coordinate coordinateB)
        {
            return new Coordinate(coordinateA.X - coordinateB.X, coordinateA.Y - coordinateB.Y);
        }

        public static Coordinate CalculateClosestPointOnLine(Coordinate start, Coordinate end, Coordinate point)
        {
            // Intersects the line through start and end with the equation that Normal derives from
            // point; callers treat a null result as no foot point.
            var lineEquation = new NtsGeneralLineEquation(start, end);
            var normalEquation = lineEquation.Normal(point);
            return lineEquation.Intersection(normalEquation);
        }

        public static Coordinate CalculateClosestPointOnSegment(Coordinate startPoint, Coordinate endPoint,
            Coordinate point)
        {
            // Null here means start and end coincide, so there is no segment to project onto.
            var distanceToSegment = Distance(startPoint, endPoint, point);
            if (!distanceToSegment.HasValue)
                return null;

            var closestPointOnLine = CalculateClosestPointOnLine(startPoint, endPoint, point);
            if (closestPointOnLine == null)
                return null;

            // The foot point is used only when it is not nearer than the segment distance, which holds
            // only if it lies inside the segment; otherwise the nearer endpoint wins.
            if (!CoordinateComparer.IsLess(point.Distance(closestPointOnLine), distanceToSegment.Value))
                return closestPointOnLine;

            // Example: for segment (0,0)-(10,0) and point (-3,4), the foot (-3,0) is 4 away but
            // the segment distance is 5, and 5 is not less than the distance 5 to start, so start
            // is returned.
            if (!CoordinateComparer.IsLess(distanceToSegment.Value, startPoint.Distance(point)))
                return startPoint;

            return endPoint;
        }

        public static double DotProduct(Coordinate pointA, Coordinate pointB)
        {
            return pointA.X * pointB.X + pointA.Y * pointB.Y;
        }

        public static double CrossProduct(Coordinate pointA, Coordinate pointB)
        {
            return pointA.X * pointB.Y - pointA.Y * pointB.X;
        }

        public static double? Distance(Coordinate pointA, Coordinate pointB, Coordinate pointC)
        {
            double lengthAB = Math.Sqrt(DotProduct(Subtract(pointB, pointA), Subtract(pointB, pointA)));
            if (double.IsNaN(lengthAB) || CoordinateComparer.EqualsZero(lengthAB))
                return null;
            double cross = CrossProduct(Subtract(pointB, pointA), Subtract(pointC, pointA)) / lengthAB;

            // A positive product means the projection falls past B, so B is nearest; the next test
            // covers the case before A, and otherwise |cross| is the perpendicular distance.
            if (DotProduct(Subtract(pointC, pointB), Subtract(pointB, pointA)) > 0)
            {
                return Math.Sqrt(DotProduct(Subtract(pointB, pointC), Subtract(pointB, pointC)));
            }

            if (DotProduct(Subtract(pointC, pointA), Subtract(pointA, pointB)) > 0)
            {
                return Math.Sqrt(DotProduct(Subtract(pointA, pointC), Subtract(pointA, pointC)));
            }

            return Math.Abs(cross);
        }
    }
}
