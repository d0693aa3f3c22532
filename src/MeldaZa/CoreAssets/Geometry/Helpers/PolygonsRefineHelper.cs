/*
 * Makes two overlapping polygons share vertices. Each polygon's vertices snap to nearby vertices
 * of the other, and vertices of the other that lie close to an edge are inserted into that edge.
 * Refinement runs in both directions on copied point lists, and the polygons are written back only
 * when a pass changed something. Bounding boxes are checked first so that disjoint pairs are
 * skipped.
 */
using CoreUtilities;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public static class PolygonsRefineHelper
    {
        /// <summary>
        /// Returns true when either polygon was changed. The second pass receives the same p1 list,
        /// so it works against the first pass's snapped and inserted points.
        /// </summary>
        public static bool RefinePolygons(PolygonData polygon1, PolygonData polygon2, double maxDistanceToOriginal, double distanceOfClosePoints)
        {
            Guard.RequireNotNull(polygon1, nameof(polygon1), Component.Geometry, "{4AC14474-BF72-4503-B24B-0D55C505DDBE}");
            Guard.RequireNotNull(polygon2, nameof(polygon2), Component.Geometry, "{3D54AC30-5078-4B82-B058-A44687B3CCC7}");

            if (!PolygonsBoundingBoxIntersects(polygon1, polygon2))
            {
                return false;
            }

            var p1 = polygon1.Points2D.ToList();
            var p2 = polygon2.Points2D.ToList();
            var foundRefinement = PolygonRefinementOnePass(p1, p2, maxDistanceToOriginal, distanceOfClosePoints);
            if (PolygonRefinementOnePass(p2, p1, maxDistanceToOriginal, distanceOfClosePoints))
            {
                foundRefinement = true;
            }

            if (!foundRefinement)
            {
                return false;
            }
            polygon1.SetPoints(p1);
            polygon2.SetPoints(p2);
            return true;
        }

        private static bool PolygonsBoundingBoxIntersects(PolygonData polygon1, PolygonData polygon2)
        {
            var p1BB = polygon1.BoundingBoxData;
            var p2BB = polygon2.BoundingBoxData;
            return p1BB.IntersectsWith(p2BB);
        }

        private static bool PolygonRefinementOnePass(List<Point> p1, List<Point> p2, double maxDistanceToOriginal, double distanceOfClosePoints)
        {
            var foundRefinement = false;
            // Seeded with p1's points, so any p2 point already present in p1 is skipped. Points
            // inserted during this pass join the set, so each p2 point is inserted at most once.
            var existingP2Points = new HashSet<Point>(p1);
            // Walks the edges from last to first, so inserting after index i does not shift the
            // indices of edges still to be visited.
            for (var i = p1.Count - 2; i >= 0; i--)
            {
                var p1A = p1[i];
                var p1B = p1[i + 1];

                var newP2Points = new List<Point>();
                // The last point of p2 is never examined.
                for (var j = 0; j < p2.Count - 1; j++)
                {
                    var p2A = p2[j];

                    if (existingP2Points.Contains(p2A))
                    {
                        continue;
                    }


                    // Snapping replaces the edge endpoint in place, and the remaining p2 points
                    // are then measured against the moved endpoint.
                    if (GeometryHelper.GetDistance(p1A, p2A) < distanceOfClosePoints)
                    {
                        p1A = p2A;
                        p1[i] = p1A;
                        foundRefinement = true;
                        continue;
                    }
                    if (GeometryHelper.GetDistance(p1B, p2A) < distanceOfClosePoints)
                    {
                        p1B = p2A;
                        p1[i + 1] = p1B;
                        foundRefinement = true;
                        continue;
                    }

                    var distToEdge = SegmentGeometry.DistanceToSegment(p1A, p1B, p2A);
                    // Points farther from the edge than maxDistanceToOriginal, or with no usable
                    // distance, are left out.
                    if (!distToEdge.HasValue || double.IsNaN(distToEdge.Value) || double.IsInfinity(distToEdge.Value) || distToEdge.Value > maxDistanceToOriginal)
                    {
                        continue;
                    }
                    newP2Points.Add(p2A);
                    existingP2Points.Add(p2A);
                    foundRefinement = true;
                }
                // p1A may already be the snapped endpoint, and it serves as the reference for
                // ordering the inserted points.
                AddPointsToPolygonInCorrectOrder(newP2Points, p1, p1A, i);
            }
            return foundRefinement;
        }

        /// <summary>
        /// Sorts the collected points by distance from the edge's start and inserts them right
        /// after indexOfInsert, so they lie in order between the edge's endpoints. The parameter
        /// named p2 is the list being refined, which the caller passes as p1.
        /// </summary>
        private static void AddPointsToPolygonInCorrectOrder(List<Point> newP2Points, List<Point> p2, Point p1A,
            int indexOfInsert)
        {
            newP2Points = newP2Points.Select(a => new { DistanceToA = GeometryHelper.GetDistance(p1A, a), Point = a })
                .OrderBy(a => a.DistanceToA)
                .Select(a => a.Point)
                .ToList();
            p2.InsertRange(indexOfInsert + 1, newP2Points);
        }
    }
}
