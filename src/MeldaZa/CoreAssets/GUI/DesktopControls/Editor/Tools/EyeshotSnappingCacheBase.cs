/*
 * Shared helpers for snapping caches: collecting intersection points of one segment against many
 * others, producing evenly spaced grid positions over a range capped at the intersections limit,
 * and trimming a list of extended snap lines toward the extended lines limit, falling back to a
 * source list when cleaning leaves too many.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools
{
    using System;
    using System.Collections.Generic;
    using devDept.Geometry;
    using GeometryCalculations;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;

    /// <summary>
    /// Base for snapping caches limiting intersections and extended lines.
    /// </summary>
    public class EyeshotSnappingCacheBase
    {
        /// <summary>
        /// Cap on how many positions GetIntersectionPositions returns.
        /// </summary>
        private readonly int intersectionsLimit;

        public EyeshotSnappingCacheBase(int intersectionsLimit, int extendedLinesLimit)
        {
            this.ExtendedLinesLimit = extendedLinesLimit;
            this.intersectionsLimit = intersectionsLimit;
        }

        /// <summary>
        /// Gets the maximum count of extended lines.
        /// </summary>
        public int ExtendedLinesLimit { get; }

        /// <summary>
        /// Adds intersections of a segment with other segments to the sink.
        /// </summary>
        protected void GetSegmentToSegmentsIntersections(List<Point3D> sink, SegmentData segment, IEnumerable<SegmentData> otherSegments)
        {
            // Orientation flags of the passed segment are read once, outside the loop.
            bool isHorizontal = segment.IsHorizontalFast;
            bool isVertical = segment.IsVerticalFast;

            foreach (SegmentData other in otherSegments)
            {
                // Pairs of two vertical segments are skipped, since they cannot cross at a
                // single point.
                if (segment.Overlaps(other) && (!isVertical || !other.IsVerticalFast))
                {
                    // Pairs of two horizontal segments are skipped as well; only pairs passing
                    // Overlaps are tested, and a found intersection is kept by its X and Y only.
                    if (!isHorizontal || !other.IsHorizontalFast)
                    {
                        var intersection = SegmentGeometry.FindIntersection(segment, other);
                        if (intersection.HasValue)
                        {
                            sink.Add(new Point3D(intersection.Value.X, intersection.Value.Y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns grid positions covering the passed range.
        /// </summary>
        protected IEnumerable<double> GetIntersectionPositions(double minPos, double maxPos, double spacing)
        {
            var positions = new List<double>();
            // Example: min 0, max 2.5, spacing 1 gives count 3, start 0 (floored to a spacing
            // multiple) and end 3, so positions 0, 1, 2 and 3; equal min and max give count 0 and
            // an empty result.
            double count = Math.Ceiling((maxPos - minPos) / spacing);

            if (count == 0d)
            {
                return positions;
            }

            double start = Math.Floor(minPos / spacing) * spacing;
            double end = start + count * spacing;

            // The end is included, and the loop stops as soon as intersectionsLimit positions are
            // collected.
            for (double position = start; !(position > end); position += spacing)
            {
                if (positions.Count >= this.intersectionsLimit)
                {
                    break;
                }

                positions.Add(position);
            }

            return positions;
        }

        /// <summary>
        /// Keeps the count of extended lines within limits.
        /// </summary>
        protected void LimitLinesCount(List<ExtendedSnapLineData> lines, List<ExtendedSnapLineData> source)
        {
            // Example with a limit of 10: if 25 lines remain after cleaning and a source is given,
            // the list is replaced by the source, and the final step keeps only the last 20 lines
            // whatever happened before.
            if (lines.Count > this.ExtendedLinesLimit)
            {
                ExtendedLineSnappingHelper.Clean(lines);
            }

            if (source != null)
            {
                if (lines.Count > this.ExtendedLinesLimit * 2)
                {
                    lines.Clear();
                    lines.AddRange(source);
                }

                if (lines.Count > this.ExtendedLinesLimit)
                {
                    ExtendedLineSnappingHelper.Clean(lines);
                }
            }

            if (lines.Count > this.ExtendedLinesLimit * 2)
            {
                ListExtensions.KeepLast(lines, this.ExtendedLinesLimit * 2);
            }
        }
    }
}
