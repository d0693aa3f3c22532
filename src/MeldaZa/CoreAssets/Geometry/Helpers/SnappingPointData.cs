/*
 * Holds a snapping point together with its origin kind and a comma-separated text of where it came
 * from. Further origins can be appended to that text without repeats.
 */
using GeometryCalculations;
using MeldaZa.CoreAssets.Infrastructure.Data;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public sealed class SnappingPointData
    {
        /// <summary>
        /// Tracks only the origins passed to AddOrigin. Text given to the constructor is not in the
        /// set, so it can be appended again.
        /// </summary>
        private readonly HashSet<string> _originInfoSeen = new HashSet<string>();
        public Point Point { get; private set; }
        public SnapDataOrigin SnapDataOrigin { get; private set; }

        public string OriginInfo { get; private set; }

        public void AddOrigin(string originInfo)
        {
            if (string.IsNullOrWhiteSpace(originInfo))
            {
                return;
            }

            // Blank text is ignored. A new origin becomes the whole text if none is set yet, and
            // is otherwise appended after a comma, so adding "a", then "b", then "a" gives "a, b".
            if (_originInfoSeen.Add(originInfo))
            {
                if (string.IsNullOrWhiteSpace(OriginInfo))
                {
                    OriginInfo = originInfo;
                    return;
                }
                OriginInfo = OriginInfo + ", " + originInfo;
            }
        }
        public SnappingPointData(
            Point point,
            SnapDataOrigin snapDataOrigin,
            string originInfo): this(point, snapDataOrigin)
        {
            OriginInfo = originInfo;
        }

        public SnappingPointData(
            Point point,
            SnapDataOrigin snapDataOrigin)
        {
            Point = point;
            SnapDataOrigin = snapDataOrigin;
        }

        public SnappingPointData(Point point) : this(point, SnapDataOrigin.None)
        {
        }
    }
}
