/*
 * Holds the outcome of a point snap: the snapped 3D point, its main origin, optional origin text
 * and a set of further origins. SnappingPerformed is read from the main origin alone.
 */
namespace GeometryCalculations
{
    using System.Collections.Generic;

    using MeldaZa.CoreAssets.Infrastructure.Data;

    /// <summary>
    /// The point a snap found, with what it was taken from and the other origins at the same
    /// distance.
    /// </summary>
    public sealed class SnapToPointResult2
    {
        /// <summary>
        /// Leaves the origin text null and starts with an empty set of further origins.
        /// </summary>
        public SnapToPointResult2(SnapToPointOrigin snapToPointOrigin, Point3D point)
            : this(snapToPointOrigin, point, null, new HashSet<SnapToPointOrigin>())
        {
        }

        public SnapToPointResult2(SnapToPointOrigin snapToPointOrigin, Point3D point, string snapToPointOriginInfo, HashSet<SnapToPointOrigin> secondarySnapToPointOrigins)
        {
            this.SnapToPointOrigin = snapToPointOrigin;
            this.Point = point;
            this.SnapPointOriginInfo = snapToPointOriginInfo;
            // A null set is replaced with an empty one, so the property is never null.
            this.SecondarySnapToPointOrigins = secondarySnapToPointOrigins ?? new HashSet<SnapToPointOrigin>();
        }

        public SnapToPointOrigin SnapToPointOrigin { get; }

        public Point3D Point { get; }

        public string SnapPointOriginInfo { get; }

        public HashSet<SnapToPointOrigin> SecondarySnapToPointOrigins { get; }

        /// <summary>
        /// An Invalid origin means no point was snapped, whatever Point holds.
        /// </summary>
        public bool SnappingPerformed => this.SnapToPointOrigin != SnapToPointOrigin.Invalid;
    }
}
