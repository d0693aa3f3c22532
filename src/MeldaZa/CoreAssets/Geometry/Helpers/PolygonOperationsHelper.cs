/*
 * Splices extra points into a polygon's outline right after the start point of a given segment,
 * ordered by their distance from that start point. The whole point list is then written back to
 * the polygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using Failures;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public static class PolygonOperationsHelper
    {
        public static void InsertPointsAlongSegment(PolygonData polygon, SegmentData segment, IList<Point> points)
        {
            Guard.RequireNotNull(polygon, nameof(polygon), Component.Geometry, "{AC5EAF78-2E70-4717-A778-BAE8813BE8EF}");
            Guard.RequireNotNull(segment, nameof(segment), Component.Geometry, "{A0F015BA-D846-4E74-9B89-0B9CF26E0652}");
            Guard.RequireNotNull(points, nameof(points), Component.Geometry, "{261C117A-D945-4135-AA8B-0353110A651D}");
            // An empty list leaves the polygon untouched.
            if (points.Count <= 0)
            {
                return;
            }
            var segmentIndex = polygon.Segments.IndexOf(segment);
            if (segmentIndex < 0)
            {
                // When this instance is not in the list, retries with a segment whose endpoints
                // compare equal by ==. If none matches, FirstOrDefault yields null, IndexOf gives
                // -1 and the exception is thrown.
                segment = polygon.Segments.FirstOrDefault(a => a.StartPoint == segment.StartPoint && a.EndPoint == segment.EndPoint);
                segmentIndex = polygon.Segments.IndexOf(segment);
                if(segmentIndex < 0) {
                    throw new ValueOutOfRangeException(nameof(segment), "{94A7AB22-1D22-425C-9270-407688AF8EE4}", Component.Geometry);
                }
            }
            var existingPolygonPoints = polygon.Points2D.ToList();
            // Segment i is taken to start at point i of Points2D, so the new points go between
            // points i and i+1.
            var sourcePoint = existingPolygonPoints[segmentIndex];
            // The pre-increment places each point after the one inserted before it. For segment 2
            // with points at distances 5 and 1, the nearer point lands at index 3 and the farther
            // at index 4.
            points.Select(a => new { Distance = GeometryHelper.GetDistance(a, sourcePoint), Point = a })
                .OrderBy(a => a.Distance)
                .ToList()
                .ForEach(a => existingPolygonPoints.Insert(++segmentIndex, a.Point));
            polygon.SetPoints(existingPolygonPoints);
        }
    }
}
