/*
 * Finds where two closed integer polygons intersect and removes matching vertices from a third
 * path. The three HasOverlap overloads fan out from lists of paths to single triples, each triple
 * being an old path, a result path and an added path. For each triple, Clipper intersects the old
 * and added polygons. Each edge of that intersection that lies wholly on an edge of the result
 * path has its endpoints removed from the result path in place, except where an endpoint is a real
 * corner of that path. The methods report whether any removal was attempted.
 */
namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ClipperLib;
    using CoreUtilities;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;

    internal static class ClipperHelper
    {
        /// <summary>
        /// Gives twice the signed area of triangle abc, and zero when the three points are
        /// collinear; for example a(0,0), b(2,0), c(1,1) gives resA 2 minus resB 0, which is 2.
        /// </summary>
        public static long CrossProduct(IntPoint a, IntPoint b, IntPoint c)
        {
            long xa = a.X;
            long ya = a.Y;
            long xb = b.X;
            long yb = b.Y;
            long xc = c.X;
            long yc = c.Y;

            // The six products are the expanded determinant (xb-xa)(yc-ya) - (yb-ya)(xc-xa),
            // grouped into positive and negative terms.
            long resA = (xa * yb) + (ya * xc) + (xb * yc);
            long resB = (ya * xb) + (xa * yc)+ (yb * xc);

            long result = resA - resB;

            return result;
        }

        /// <summary>
        /// An empty result list returns false at once; otherwise every added path is tried against
        /// all result paths.
        /// </summary>
        public static bool HasOverlap(
            List<List<IntPoint>> oldPaths,
            List<List<IntPoint>> resultPaths,
            List<List<IntPoint>> addedPaths)
        {
            Guard.RequireNotNull(oldPaths, nameof(oldPaths), Component.Geometry, "{CD54E2DF-06C6-4D58-A6B9-C422EA716091}");
            Guard.RequireNotNull(resultPaths, nameof(resultPaths), Component.Geometry, "{29885571-28F9-4166-8F62-BE33A28CADA8}");
            Guard.RequireNotNull(addedPaths, nameof(addedPaths), Component.Geometry, "{DD7747B6-F1D4-4CCA-9723-5A3F385E34A8}");

            if (!resultPaths.Any())
            {
                return false;
            }

            bool hasUpdated = false;
            // The loop does not stop at the first true, because each call may remove points from
            // the result paths and every added path must get its pass.
            foreach (var addedPath in addedPaths)
            {
                var tmp = ClipperHelper.HasOverlap(oldPaths, resultPaths, addedPath);
                if (tmp)
                {
                    hasUpdated = true;
                }
            }

            return hasUpdated;
        }

        /// <summary>
        /// Pairs the single added path with every non-empty result path and every old path, and ORs
        /// the outcomes without stopping early.
        /// </summary>
        public static bool HasOverlap(
            List<List<IntPoint>> oldPaths,
            List<List<IntPoint>> resultPaths,
            List<IntPoint> addedPath)
        {
            Guard.RequireNotNull(oldPaths, nameof(oldPaths), Component.Geometry, "{018252DC-183B-481E-9FE1-AEF2E1B040C7}");
            Guard.RequireNotNull(resultPaths, nameof(resultPaths), Component.Geometry, "{A9567AFB-15DE-4260-AAB5-CAF34C333146}");
            Guard.RequireNotNull(addedPath, nameof(addedPath), Component.Geometry, "{BC9EB551-A36A-4738-800C-06661ECCC907}");

            if (!resultPaths.Any())
            {
                return false;
            }

            bool hasUpdated = false;
            foreach (var resultPath in resultPaths)
            {
                if (!resultPath.Any())
                {
                    continue;
                }

                // Iterates a copy of the outer list of old paths; the inner point lists are the
                // same objects.
                var oldPathsTmp = oldPaths.ToList();
                foreach (List<IntPoint> oldPath in oldPathsTmp)
                {                    
                    var tmp = ClipperHelper.HasOverlap(
                        oldPath,
                        resultPath,
                        addedPath);

                    if (tmp)
                    {
                        hasUpdated = true;
                    }
                }
            }

            return hasUpdated;
        }

        /// <summary>
        /// Returns false when the result path is empty or when the old and added polygons do not
        /// intersect; otherwise it may remove vertices from resultPath.
        /// </summary>
        public static bool HasOverlap(
            List<IntPoint> oldPath,
            List<IntPoint> resultPath,
            List<IntPoint> addedPath)
        {
            Guard.RequireNotNull(oldPath, nameof(oldPath), Component.Geometry, "{B857867A-0362-45FA-9656-2C30AEB457A1}");
            Guard.RequireNotNull(resultPath, nameof(resultPath), Component.Geometry, "{609462FB-A81B-4EDD-B82B-8F267822435F}");
            Guard.RequireNotNull(addedPath, nameof(addedPath), Component.Geometry, "{5CB96D06-BE7B-419C-BF9A-995182FD82C3}");

            if (!resultPath.Any())
            {
                return false;
            }

            // The solution may hold several polygons, and each one becomes its own list of closing
            // edges below.
            List<List<IntPoint>> intersectionPath = ClipperHelper.FindClipperIntersection(oldPath, addedPath);

            if (!intersectionPath.Any())
            {
                return false;
            }

            // The edges of resultPath are taken once, before any removal, so later removals from
            // resultPath do not change which edges are checked in this call.
            List<List<ClipperLine>> intersectionLinesList = intersectionPath.Select(p => ToClipperLines(p).ToList()).ToList();
            List<ClipperLine> addedLines = ToClipperLines(resultPath);

            bool hasUpdated = false;
            // Each result edge is checked with its wrapped neighbours: the first edge's previous
            // is the last edge, and the last edge's next is the first.
            for (int addedLineIndex = 0; addedLineIndex < addedLines.Count; ++addedLineIndex)
            {
                var addedLine = addedLines.ElementAt(addedLineIndex);
                var previousLine = TryGetPreviousClipperLine(addedLines, addedLineIndex);
                var nextLine = TryGetNextClipperLine(addedLines, addedLineIndex);

                bool didRemoveIntersections = RemoveClipperLineIntersections(
                        resultPath,
                        intersectionLinesList,
                        addedLine,
                        previousLine,
                        nextLine);

                if (didRemoveIntersections)
                {
                    hasUpdated = true;
                }
            }

            return hasUpdated;
        }

        /// <summary>
        /// The list named addedPath here is the result path passed by HasOverlap, and it is edited
        /// in place. For an intersection edge that lies fully on addedLine, each endpoint is
        /// removed unless it is a corner that addedLine shares with a neighbour.
        /// </summary>
        private static bool RemoveClipperLineIntersections(
            List<IntPoint> addedPath,
            List<List<ClipperLine>> intersectionLinesList,
            ClipperLine addedLine,
            ClipperLine? previousAddedLine,
            ClipperLine? nextAddedLine)
        {
            var hasUpdated = false;

            foreach (var intersectionLines in intersectionLinesList)
            {
                foreach (var intersectionLine in intersectionLines)
                {
                    if (addedLine.ContainsSegment(intersectionLine, false))
                    {
                        if (!ClipperHelper.IsOverlappingIntersectionEndpoint(addedLine, previousAddedLine, nextAddedLine, intersectionLine.PointA))
                        {
                            // List.Remove drops only the first equal point and does nothing if the
                            // point is absent; the flag is set either way.
                            addedPath.Remove(intersectionLine.PointA);
                            hasUpdated = true;
                        }

                        if (!ClipperHelper.IsOverlappingIntersectionEndpoint(addedLine, previousAddedLine, nextAddedLine, intersectionLine.PointB))
                        {
                            addedPath.Remove(intersectionLine.PointB);
                            hasUpdated = true;
                        }
                    }
                }
            }

            return hasUpdated;
        }

        /// <summary>
        /// Index 0 wraps to the last line. The caller only reaches this with a non-empty list, so
        /// Count - 1 is a valid index.
        /// </summary>
        private static ClipperLine? TryGetPreviousClipperLine(List<ClipperLine> addedLines, int addedLineIndex)
        {
            if (addedLineIndex > 0)
            {
                return addedLines.ElementAt(addedLineIndex - 1);
            }

            return addedLines[addedLines.Count - 1];
        }

        private static ClipperLine? TryGetNextClipperLine(List<ClipperLine> addedLines, int addedLineIndex)
        {
            if ((addedLineIndex + 1) < addedLines.Count)
            {
                return addedLines.ElementAt(addedLineIndex + 1);
            }

            return addedLines[0];
        }

        /// <summary>
        /// Intersects the old polygon, as subject, with the new one, as clip, using even-odd fill
        /// for both. The result is an empty list when they do not overlap.
        /// </summary>
        private static List<List<IntPoint>> FindClipperIntersection(List<IntPoint> oldPath, List<IntPoint> newPath)
        {
            Clipper c = new Clipper();
            // With collinear vertices dropped and strictly simple output requested, the
            // intersection edges come out as whole straight runs.
            c.PreserveCollinear = false;            
            c.StrictlySimple = true;
            c.AddPath(oldPath, PolyType.ptSubject, true);
            c.AddPath(newPath, PolyType.ptClip, true);

            List<List<IntPoint>> solution = new List<List<IntPoint>>();
            c.Execute(ClipType.ctIntersection, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
            return solution;        
        }

        /// <summary>
        /// Returns true when the point is the vertex that addedLine shares with its previous or
        /// next line and the path turns there. A null addedLine or null neighbours count as no
        /// corner.
        /// </summary>
        private static bool IsOverlappingIntersectionEndpoint(
            ClipperLine? addedLine,
            ClipperLine? previousAddedLine,
            ClipperLine? nextAddedLine,
            IntPoint intersectionLineEndpoint)
        {
            if (addedLine == null)
            {
                return false;
            }

            if (previousAddedLine != null
                && IsOverlappingIntersectionEndpoint(addedLine.Value, previousAddedLine.Value, intersectionLineEndpoint))
            {
                return true;
            }

            if (nextAddedLine != null
                && IsOverlappingIntersectionEndpoint(addedLine.Value, nextAddedLine.Value, intersectionLineEndpoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: lineA (0,0)-(10,0), lineB (10,0)-(10,10), point (10,0). The shared point is
        /// (10,0), the other points are (0,0) and (10,10), and the cross product is -100, so the
        /// corner is kept. With lineB (10,0)-(20,0) the product is 0, and the point may be removed.
        /// </summary>
        private static bool IsOverlappingIntersectionEndpoint(ClipperLine lineA, ClipperLine lineB, IntPoint point)
        {
            var linesCommonPoint = lineA.GetSharedPoint(lineB);

            if (linesCommonPoint == null)
            {
                return false;
            }

            if (point != linesCommonPoint)
            {
                return false;
            }

            var pA = lineA.GetOtherPoint(linesCommonPoint);
            var pB = lineB.GetOtherPoint(linesCommonPoint);

            // Both other points are non-null here, because each line contains the shared point
            // found above.
            return ClipperHelper.CrossProduct(pA.Value, pB.Value, linesCommonPoint.Value) != 0;
        }

        /// <summary>
        /// Builds closed-ring edges: point i goes to point i+1, and the last point goes back to
        /// point 0. A single-point path yields one zero-length edge, and an empty path yields no
        /// edges.
        /// </summary>
        private static List<ClipperLine> ToClipperLines(List<IntPoint> path)
        {
            var lines = new List<ClipperLine>();

            for (int i = 0; i < path.Count; ++i)
            {
                var current = path.ElementAtOrDefault(i);
                IntPoint next;
                if ((i + 1) < path.Count)
                {
                    next = path.ElementAtOrDefault(i + 1);
                }
                else
                {
                    next = path.ElementAt(0);
                }

                var line = new ClipperLine
                {
                    PointA = current,
                    PointB = next
                };

                lines.Add(line);
            }

            return lines;
        }
    }
}
