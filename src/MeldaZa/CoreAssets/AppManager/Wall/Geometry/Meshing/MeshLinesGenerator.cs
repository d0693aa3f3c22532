/*
 * Turns a set of points into sorted X and Y grid-line coordinates for the mesh. Coordinates are
 * rounded and sorted, and consecutive values within LineTolerance count as duplicates. Any gap
 * longer than the maximum element size is then split into equal steps. If an axis is left with one
 * line, a second is added one size further along. The total line count is capped at MaxLineCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshGeneration;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    public static class MeshLinesGenerator
    {
        public const int MaxLineCount = 2000;

        private const double LineTolerance = 0.0002;

        private const double SubdivisionThreshold = 0.0001;

        /// <summary>
        /// Rounds to 4 decimals and is used here only for the element sizes; line coordinates use
        /// MeshMath's 10-decimal rounding.
        /// </summary>
        public static double RoundCoordinate(double value) => Math.Round(value, 4);

        public static GridLines2 GenerateLines(List<Point> points, double maxElementSize) => GenerateLines(points, maxElementSize, maxElementSize);

        public static GridLines2 GenerateLines(List<Point> points, double maxElementSizeX, double maxElementSizeY)
        {
            maxElementSizeX = RoundCoordinate(maxElementSizeX);
            maxElementSizeY = RoundCoordinate(maxElementSizeY);
            GridLines2 positions = new GridLines2(points.Count + 1);
            points.ForEach(p =>
            {
                double x = MeshMath.RoundToPrecision(p.X);
                double y = MeshMath.RoundToPrecision(p.Y);
                positions.LinesX.Add(x);
                positions.LinesY.Add(y);
            });
            // Sorting first places near-equal values side by side, which the consecutive
            // comparison below relies on.
            positions.LinesX.Sort();
            positions.LinesY.Sort();
            ListExtensions.RemoveConsecutiveDuplicates<double>(positions.LinesX, new Func<double, double, bool>((a, b) => Math.Abs(a - b) <= LineTolerance));
            ListExtensions.RemoveConsecutiveDuplicates<double>(positions.LinesY, new Func<double, double, bool>((a, b) => Math.Abs(a - b) <= LineTolerance));
            SubdivideLines(positions.LinesX, maxElementSizeX);
            SubdivideLines(positions.LinesY, maxElementSizeY);
            // With no input points the lists stay empty and nothing is added.
            if (positions.LinesX.Count == 1)
                positions.LinesX.Add(positions.LinesX[0] + maxElementSizeX);
            if (positions.LinesY.Count == 1)
                positions.LinesY.Add(positions.LinesY[0] + maxElementSizeY);
            return positions;
        }

        /// <summary>
        /// Walks the pairs from the top down, so InsertRange at index never shifts the pairs still
        /// to be visited.
        /// </summary>
        private static void SubdivideLines(List<double> lines, double maxLength)
        {
            for (int index = lines.Count - 1; index >= 1; --index)
            {
                double end = lines[index];
                double start = lines[index - 1];
                double length = Math.Abs(end - start);
                // The threshold leaves a gap exceeding maxLength by at most 0.0001 unsplit. For a
                // gap of 0 to 2.5 with maxLength 1, count = ceil(2.5) - 1 = 2 and step = 2.5 / 3,
                // which inserts about 0.8333 and 1.6667.
                if (length - maxLength > SubdivisionThreshold)
                {
                    int count = (int)Math.Ceiling(length / maxLength) - 1;
                    double step = length / (count + 1);
                    // Checked before inserting, so the list never grows past MaxLineCount.
                    if (lines.Count + count > MaxLineCount)
                        throw new AnalyticalModelException(StringExtensions.Localize(Strings.StringMeshTooComplexPleaseIncreaseMaxMeshSize), AnalyticalModelExceptionCode.MeshToComplex);
                    lines.InsertRange(index, Enumerable.Range(1, count).Select(n => start + n * step));
                    for (int lineIndex = 0; lineIndex < lines.Count; ++lineIndex)
                        lines[lineIndex] = MeshMath.RoundToPrecision(lines[lineIndex]);
                }
            }
        }
    }
}
