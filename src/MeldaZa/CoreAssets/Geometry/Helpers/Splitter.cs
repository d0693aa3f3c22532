/*
 * Cuts a polygon into pieces along the segment from left to right. Each attempt copies the ring's
 * vertices into fresh SplitterPoint objects. FindIntersections then inserts the marked cut
 * crossings into that list, CutPolygon repeatedly peels off the ring stretch between paired
 * crossings, and BuildPolygons turns the pieces into PolygonData through
 * SqlGeometryHelper.TryFlattenPolygons. IsCutValid accepts an attempt only if it yields at least
 * two pieces whose areas add up to the original within one square unit. The vertex list and the
 * Marked flags are mutated throughout an attempt, which is why each attempt builds its own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public static class Splitter
    {
        #region Constant Fields

        /// <summary>
        /// Used both to drop repeated crossings and as slack in the on-segment test.
        /// </summary>
        private static readonly double _epsilon = CoordinateComparer.Tolerance;

        #endregion

        #region Methods

        public static IList<PolygonData> SplitPolygon(PolygonData shapePolygon, Point left, Point right)
        {
            Guard.RequireNotNull(shapePolygon, nameof(shapePolygon), Component.Geometry, "{C810FAF2-CC8A-48BB-BBD3-680A43C6975F}");

            // Up to four attempts in a fixed order: forward vertices with the cut as given, then
            // with the cut reversed, then both again on reversed vertices. Short-circuiting stops
            // at the first attempt that passes IsCutValid. Changing direction changes which ring
            // stretch FindNextMarked reaches first from each crossing.
            if (!TrySplit(shapePolygon, PointsStorage(shapePolygon, false), left, right, out var pieces)
                && !TrySplit(shapePolygon, PointsStorage(shapePolygon, false), right, left, out pieces)
                && !TrySplit(shapePolygon, PointsStorage(shapePolygon, true), left, right, out pieces)
                && !TrySplit(shapePolygon, PointsStorage(shapePolygon, true), right, left, out pieces))
            {
                return null;
            }

            return pieces;
        }

        private static bool TrySplit(PolygonData shapePolygon, List<SplitterPoint> points,
            Point left, Point right, out List<PolygonData> pieces)
        {
            // The pieces are handed out even when the cut is rejected, but SplitPolygon uses them
            // only after a success.
            pieces = CutPolygon(points, left, right);

            if (IsCutValid(shapePolygon, pieces))
            {
                return true;
            }

            return false;
        }

        private static List<SplitterPoint> PointsStorage(PolygonData shapePolygon, bool reverse)
        {
            // Drops the final entry of Points2D. Later steps treat the list as a ring through
            // modular indexing, so the edge from the last kept vertex back to the first is still
            // tested.
            var points = shapePolygon.Points2D.Take(shapePolygon.Points2DCount - 1).Select(p => new SplitterPoint(p.X, p.Y)).ToList();
            if (reverse)
            {
                points.Reverse();
            }

            return points;
        }

        internal static List<SplitterPoint> FindIntersections(IList<SplitterPoint> points,
            MeldaZa.CoreAssets.Infrastructure.Data.Point left, MeldaZa.CoreAssets.Infrastructure.Data.Point right)
        {
            Guard.RequireNotNull(points, nameof(points), Component.Geometry, "{2D646CDC-F1A9-480D-8796-067AF6550213}");

            var leftPoint = new SplitterPoint(left.X, left.Y);
            var rightPoint = new SplitterPoint(right.X, right.Y);
            var interceptions = new List<SplitterPoint>();
            // A snapshot of the vertices taken before any crossing is inserted.
            // AddMissingInterceptions uses it to recognise crossings that fall on an original
            // vertex.
            var originalPoints = new List<SplitterPoint>(points);

            for (int i = 0; i < points.Count; i++)
            {
                var interception = new SplitterPoint(0, 0);
                // Tests edge i→i+1, wrapping to index 0 for the last edge. The modulo uses the
                // current count, which grows as crossings are inserted. The fresh point is only
                // scratch space that IntersectSegments fills and returns, or it returns null.
                interception = IntersectSegments(leftPoint, rightPoint, points[i], points[(i + 1) % points.Count], interception);

                var first = interceptions.FirstOrDefault();
                var last = interceptions.LastOrDefault();
                // A crossing within epsilon of the first or last accepted one is dropped. Where
                // the cut passes through a vertex, both edges meeting there report that vertex,
                // and only the first report is kept. Only the first and last accepted crossings
                // are compared.
                if (interception != null
                    && (first == null || Distance(interception, first) > _epsilon)
                    && (last == null || Distance(interception, last) > _epsilon))
                {
                    interception.Marked = true;
                    interceptions.Add(interception);
                    // The crossing is inserted into the caller's list right after vertex i. The
                    // extra i++ skips the new point, so the next edge tested is the one starting
                    // at the original following vertex. For example, with [P0,X,P1,P2] the next
                    // edge tested is P1→P2.
                    points.Insert(i + 1, interception);
                    i++;
                }
            }

            if (interceptions.Count < 2)
            {
                return null;
            }

            // Crossings are sorted by distance from the left end, that is, in order along the cut.
            // Math.Sign turns the double difference into the int that Comparison needs.
            Comparison<SplitterPoint> comparison = (a, b) => Math.Sign(Distance(leftPoint, a) - Distance(leftPoint, b));
            interceptions.Sort(comparison);

            AddMissingInterceptions(points, originalPoints, interceptions, leftPoint, rightPoint);

            return interceptions;
        }

        private static void AddMissingInterceptions(IList<SplitterPoint> points,
            List<SplitterPoint> originalPoints, List<SplitterPoint> interceptions,
            SplitterPoint leftPoint, SplitterPoint rightPoint)
        {
            // Each inner crossing (neither the nearest nor the farthest along the cut) that lies
            // on an original vertex, other than a cut endpoint, gets a marked copy inserted after
            // that vertex. The point then appears twice, so it can close one piece and open the
            // next. The loop runs downward so that inserting at i+1 leaves the crossings still to
            // visit at their indices.
            for (var i = interceptions.Count - 2; i >= 1; i--)
            {
                var interceptionOrigin = interceptions[i];
                var existingInterception = originalPoints.FirstOrDefault(s => s.IsSamePoint(interceptionOrigin));
                if (existingInterception != null && !interceptionOrigin.IsSamePoint(leftPoint) && !interceptionOrigin.IsSamePoint(rightPoint))
                {
                    // IndexOf compares by reference, so it finds the original vertex object, not
                    // the crossing at the same coordinates.
                    var currentPosition = points.IndexOf(existingInterception);
                    if (currentPosition >= 0)
                    {
                        var newInterception = new SplitterPoint(interceptionOrigin);
                        points.Insert(currentPosition + 1, newInterception);
                        interceptions.Insert(i + 1, newInterception);
                    }
                }
            }
        }

        private static List<PolygonData> CutPolygon(List<SplitterPoint> points, Point left, Point right)
        {
            var interceptions = FindIntersections(points, left, right);
            // A line that enters a polygon must also leave it, so crossings are expected in pairs.
            // Too few crossings or an odd count fails the cut.
            if (interceptions == null || interceptions.Count % 2 == 1)
            {
                return null;
            }

            var interceptionsCount = interceptions.Count;
            var pieces = new List<List<SplitterPoint>>();
            var failedAttempts = 0;

            while (interceptions.Count > 0)
            {
                if (interceptions.Count < 2)
                {
                    return null;
                }

                var start = interceptions[0];
                var end = interceptions[1];
                var startIndex = points.IndexOf(start);
                var endIndex = points.IndexOf(end);
                var found = false;

                // The pair is usable when walking forward from its start reaches its end as the
                // next marked point, so that no other crossing lies between them on the ring.
                // Otherwise the opposite walking direction is tried by swapping the pair.
                if (FindNextMarked(points, startIndex) == endIndex)
                {
                    found = true;
                }
                else
                {
                    start = interceptions[1];
                    end = interceptions[0];
                    startIndex = points.IndexOf(start);
                    endIndex = points.IndexOf(end);
                    if (FindNextMarked(points, startIndex) == endIndex)
                    {
                        found = true;
                    }
                }

                if (found)
                {
                    failedAttempts--;
                    // The piece is the inclusive ring stretch from start to end. The rest of the
                    // ring, from end back to start, becomes the working list. Both boundary points
                    // appear in both lists, as the same objects.
                    var piece = GetCircularRange(points, startIndex, endIndex);
                    pieces.Add(piece);
                    points = GetCircularRange(points, endIndex, startIndex);
                    // The pair is unmarked after slicing so that later FindNextMarked walks pass
                    // over it.
                    start.Marked = false;
                    end.Marked = false;
                    interceptions.RemoveRange(0, 2);
                    if (interceptions.Count == 0)
                    {
                        // Once every pair has been cut off, the remaining ring is the final piece.
                        pieces.Add(points);
                    }
                }
                else
                {
                    failedAttempts++;
                    // No pairing worked at this end of the cut, so the list is reversed to try
                    // from the farthest crossings instead.
                    interceptions.Reverse();
                }

                // Each success lowers the counter and each failure raises it. Starting from zero,
                // two failures in a row (the original order, then its reverse) end the loop. The
                // incomplete pieces are then rejected by the count check in BuildPolygons.
                if (failedAttempts > 1)
                {
                    break;
                }
            }

            return BuildPolygons(pieces, interceptionsCount);
        }

        private static List<PolygonData> BuildPolygons(IEnumerable<List<SplitterPoint>> pieces, int interceptionsCount)
        {
            // Each piece becomes a polygon at Z = 0 with PolygonType.Undefined. Flattening may
            // split a piece with several closed parts into more than one polygon.
            var candidates = pieces
                .Select(piece => new PolygonData(piece.Select(p => new Point3D(p.X, p.Y, 0)), PolygonType.Undefined))
                .ToList();

            if (!SqlGeometryHelper.TryFlattenPolygons(candidates, out var polygons))
            {
                return null;
            }

            // A cut with n crossings should produce n/2 + 1 pieces, for example 2 crossings give 2
            // pieces and 4 crossings give 3. Any other count rejects the attempt.
            if (polygons.Count != interceptionsCount / 2 + 1)
            {
                return null;
            }

            return polygons;
        }

        internal static double Distance(SplitterPoint a, SplitterPoint b)
        {
            var dx = b.X - a.X;
            var dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static bool IsCutValid(PolygonData a, IList<PolygonData> b)
        {
            if (b != null && b.Count >= 2)
            {
                // The tolerance is an absolute one square unit, whatever the polygon's size. With
                // an original area of 100, pieces of 60 and 39.5 pass, while 60 and 30 fail.
                if (Math.Abs(a.SqlGeometry.STArea().Value - b.Sum(bb => bb.SqlGeometry.STArea().Value)) > 1)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        internal static SplitterPoint IntersectSegments(SplitterPoint a, SplitterPoint b,
            SplitterPoint c, SplitterPoint d, SplitterPoint e)
        {
            // A polygon vertex that coincides with either end of the cut is returned as the
            // crossing itself, without further geometric tests.
            if (c.IsSamePoint(a) || c.IsSamePoint(b))
            {
                e.X = c.X;
                e.Y = c.Y;
                return e;
            }

            if (d.IsSamePoint(a) || d.IsSamePoint(b))
            {
                e.X = d.X;
                e.Y = d.Y;
                return e;
            }

            var aBx = a.X - b.X;
            var cDx = c.X - d.X;
            var aBy = a.Y - b.Y;
            var cDy = c.Y - d.Y;

            var det = aBx * cDy - aBy * cDx;
            // Parallel or collinear lines have an exactly zero determinant and give no crossing,
            // even when a polygon edge overlaps the cut.
            if (det == 0)
            {
                return null;
            }

            var s1 = a.X * b.Y - a.Y * b.X;
            var s2 = c.X * d.Y - c.Y * d.X;

            // Line-line intersection in determinant form. For the cut (0,0)→(2,2) and the edge
            // (0,2)→(2,0): det = -8, s1 = 0 and s2 = -4, which gives e = (1,1).
            e.X = (s1 * cDx - aBx * s2) / det;
            e.Y = (s1 * cDy - aBy * s2) / det;

            // The point lies on both infinite lines, so a bounding-box test on each segment
            // decides whether it lies on both finite segments.
            if (IsOnSegment(e, a, b) && IsOnSegment(e, c, d))
            {
                return e;
            }

            return null;
        }

        internal static bool IsOnSegment(SplitterPoint e, SplitterPoint a, SplitterPoint b)
        {
            var minA = Math.Min(a.X, b.X);
            var maxA = Math.Max(a.X, b.X);
            var minC = Math.Min(a.Y, b.Y);
            var maxC = Math.Max(a.Y, b.Y);

            // For a vertical or horizontal segment only the varying axis is checked, without
            // epsilon slack. Other segments get epsilon slack on both axes.
            if (minA == maxA)
            {
                return minC <= e.Y && e.Y <= maxC;
            }
            else if (minC == maxC)
            {
                return minA <= e.X && e.X <= maxA;
            }

            return minA <= e.X + _epsilon && e.X - _epsilon <= maxA
                && minC <= e.Y + _epsilon && e.Y - _epsilon <= maxC;
        }

        internal static List<SplitterPoint> GetCircularRange(IList<SplitterPoint> polygon, int a, int b)
        {
            var count = polygon.Count;
            var result = new List<SplitterPoint>();
            if (count <= 0)
            {
                return result;
            }

            // The range wraps past the end and includes both indices. With 6 points, a = 4 and b =
            // 1 becomes b = 7, giving indices 4, 5, 0 and 1. When a equals b, the result is that
            // single point.
            if (b < a)
            {
                b += count;
            }

            for (var i = a; i <= b; i++)
            {
                result.Add(polygon[i % count]);
            }

            return result;
        }

        internal static int FindNextMarked(IList<SplitterPoint> polygon, int index)
        {
            var count = polygon.Count;
            if (count <= 0)
            {
                return -1;
            }

            // The search starts after index and takes count + 1 steps. If index holds the only
            // marked point, the walk comes back round and returns index itself.
            for (var k = 0; k <= count; ++k)
            {
                index = (index + 1) % count;
                if (polygon[index].Marked)
                {
                    return index;
                }
            }

            return -1; /*no marked vertices*/
        }

        #endregion
    }
}
