/*
 * Finds where grid or shape segments cross, to produce snapping points. IntersectGridLines
 * intersects two segments through SegmentGeometry.FindIntersection and rounds the hit to
 * CoordinateComparer.DecimalDigits. FindSnappingPoints calls it for every unordered pair of inputs
 * and merges hits that round to the same point into one SnappingPointData, which collects the
 * origin info of each line through it. IsGridLineInWorkspace is a separate test of whether a grid
 * line's location and both endpoints lie inside a workspace box.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace GeometryCalculations
{
    internal static class GridIntersectionHelper
    {
        public static System.Nullable<MeldaZa.CoreAssets.Infrastructure.Data.Point> IntersectGridLines(
            MeldaZa.CoreAssets.Geometry.Data.SegmentData firstGridLineData,
            MeldaZa.CoreAssets.Geometry.Data.SegmentData secondGridLineData)
        {
            CoreUtilities.Guard.RequireNotNull(
                firstGridLineData,
                "firstGridLineData",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{EC87E109-DB1A-4266-83F0-30C929E4E1D0}");
            CoreUtilities.Guard.RequireNotNull(
                secondGridLineData,
                "secondGridLineData",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{8A46AA92-31C2-4952-B538-A633E178F858}");

            var point = SegmentGeometry.FindIntersection(firstGridLineData, secondGridLineData, true);
            if (point.HasValue) {
                // Rounding turns hits from different pairs that differ only beyond DecimalDigits
                // into identical points, which lets FindSnappingPoints merge them under one
                // dictionary key.
                return new MeldaZa.CoreAssets.Infrastructure.Data.Point()
                {
                    X = Math.Round(point.Value.X, CoordinateComparer.DecimalDigits),
                    Y = Math.Round(point.Value.Y, CoordinateComparer.DecimalDigits),
                };
            }
            // FindIntersection found no point, and FindSnappingPoints then skips this pair.
            return null;
        }

        public static System.Collections.Generic.IList<MeldaZa.CoreAssets.Geometry.Helpers.SnappingPointData> FindSnappingPoints(
            System.Collections.Generic.IEnumerable<MeldaZa.CoreAssets.Geometry.Helpers.SnappingSegmentData> gridLineDefinitions)
        {
            CoreUtilities.Guard.RequireNotNull(
                gridLineDefinitions,
                "gridLineDefinitions",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{D7B1AD05-DBCE-4703-BA06-E0C1835D453D}");

            // An input that is already an IList is reused so that the double loop can index it.
            // Any other sequence is copied into a list once instead of being re-enumerated for
            // each pair.
            var lineDefinitions = (gridLineDefinitions as System.Collections.Generic.IList<MeldaZa.CoreAssets.Geometry.Helpers.SnappingSegmentData>) ??
                System.Linq.Enumerable.ToList(gridLineDefinitions);
            var snappingPoints = new Dictionary<Point, SnappingPointData>();
            // Each unordered pair is visited once because the second index starts after the first,
            // so n lines cost n(n-1)/2 intersections; 4 lines take 6.
            for (var firstIndex = 0; firstIndex < lineDefinitions.Count; firstIndex++) {
                var firstLineDefinition = lineDefinitions[firstIndex];
                for (var secondIndex = firstIndex + 1; secondIndex < lineDefinitions.Count; secondIndex++) {
                    var secondLineDefinition = lineDefinitions[secondIndex];

                    var intersectionPoint = IntersectGridLines(firstLineDefinition, secondLineDefinition);
                    if (!intersectionPoint.HasValue)
                        continue;

                    var pointKey = intersectionPoint.Value;
                    SnappingPointData snappingPoint;
                    if (!snappingPoints.TryGetValue(pointKey, out snappingPoint))
                    {
                        // A new point takes its SnapDataOrigin from the first line of the first
                        // pair that produced it. Later pairs that land on the same key keep that
                        // value.
                        snappingPoint = new SnappingPointData(pointKey, firstLineDefinition.SnapDataOrigin);
                        snappingPoints.Add(pointKey, snappingPoint);
                    }

                    // Both lines' origin info is added on every hit. Where three lines meet, each
                    // line is therefore passed to AddOrigin twice, once for each pair it belongs
                    // to.
                    snappingPoint.AddOrigin(firstLineDefinition.SnapOriginInfo);
                    snappingPoint.AddOrigin(secondLineDefinition.SnapOriginInfo);
                }
            }

            // The order follows the dictionary's enumeration of Values, which is not guaranteed to
            // match the order in which the points were found.
            return System.Linq.Enumerable.ToList(snappingPoints.Values);
        }
        public static bool IsGridLineInWorkspace(
            MeldaZa.CoreAssets.Geometry.Data.GridLineData gridLine,
            MeldaZa.CoreAssets.Geometry.Data.BoundingBoxDataLight workspaceSize)
        {
            CoreUtilities.Guard.RequireNotNull(
                gridLine,
                "gridLine",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{8C3D029E-33B0-4674-A692-4F59821AF316}");
            CoreUtilities.Guard.RequireNotNull(
                workspaceSize,
                "workspaceSize",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{C3E976A8-9455-4677-9F81-041912DAB784}");

            // The grid line's Location is reduced to X and Y before the box test.
            var startPoint = new Point(gridLine.Location.X, gridLine.Location.Y);
            var gridLinePoint1 = gridLine.LineSegment.StartPoint;
            var gridLinePoint2 = gridLine.LineSegment.EndPoint;

            // When PointsConverter.ArePointsNear finds the two endpoints near each other, the line
            // counts as degenerate and is never in the workspace, wherever it lies.
            if (PointsConverter.ArePointsNear(gridLinePoint2, gridLinePoint1)) {
                return false;
            }

            // All three points must be inside the box; a single point outside makes the result
            // false.
            if (GeometryHelper.IsPointInsideBoundingBox(workspaceSize, startPoint) &&
                GeometryHelper.IsPointInsideBoundingBox(workspaceSize, gridLinePoint1) &&
                GeometryHelper.IsPointInsideBoundingBox(workspaceSize, gridLinePoint2))
            {
                return true;
            }

            return false;
        }
    }
}
