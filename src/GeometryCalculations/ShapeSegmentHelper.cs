/*
 * Decides whether a segment matches any segment of a shape's polygons. Two segments count as equal
 * when their endpoints are near each other in either direction.
 */
using System.Linq;
using CoreUtilities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace GeometryCalculations
{
    internal static class ShapeSegmentHelper
    {
        public static bool ShapeContainsSegment(ShapeData shape, SegmentData edge)
        {
            Guard.RequireNotNull(shape, nameof(shape), Component.Geometry, "{8B070582-CB5C-41BC-B08A-13B8A3BAC1EE}");
            Guard.RequireNotNull(edge, nameof(edge), Component.Geometry, "{33BE996C-0687-4BC9-B7AD-DE0737B338DD}");

            // Scans every polygon's segments and stops at the first match, so a shape with no
            // polygons yields false.
            return shape.Polygons.Any(a => a.Segments.Any(b => AreSegmentsEqual(b, edge)));
        }

        public static bool AreSegmentsEqual(SegmentData segment1, SegmentData segment2)
        {
            // The same reference, including both being null, counts as equal before the null check
            // runs.
            if (ReferenceEquals(segment1, segment2))
            {
                return true;
            }

            if (segment1 == null || segment2 == null)
            {
                return false;
            }

            if (PointsConverter.ArePointsNear(segment1.StartPoint, segment2.StartPoint)
                && PointsConverter.ArePointsNear(segment1.EndPoint, segment2.EndPoint))
            {
                return true;
            }
            // Falls back to the reversed orientation, so a segment from A to B also matches one
            // from B to A.
            return PointsConverter.ArePointsNear(segment1.StartPoint, segment2.EndPoint) && PointsConverter.ArePointsNear(segment1.EndPoint, segment2.StartPoint);
        }
    }
}
