/*
 * Records a snap onto a segment edge: the segment, the snapped 2D point, how the snap arose, and
 * an optional text detail. Segment, point and detail are set only through the constructors. The
 * origin has an internal setter, so code in the same assembly can change it after construction.
 */
namespace GeometryCalculations
{
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;

    /// <summary>
    /// Represents a segment and show the snap point on its edge.
    /// </summary>
    public sealed class SnapToEdgeResult
    {
        private SegmentData segment;
        private Point point;
        private SnapToEdgeOrigin snapToEdgeOrigin;
        private string snapToEdgeOriginInfo;

        public SnapToEdgeResult(
            SegmentData segment,
            Point point,
            SnapToEdgeOrigin snapToEdgeOrigin)
        {
            this.Segment = segment;
            this.Point = point;
            this.SnapToEdgeOrigin = snapToEdgeOrigin;
        }

        /// <summary>
        /// Chains to the three-argument constructor first and then stores the extra detail. The
        /// shorter constructor leaves the detail null.
        /// </summary>
        public SnapToEdgeResult(
            SegmentData segment,
            Point point,
            SnapToEdgeOrigin snapToEdgeOrigin,
            string snapToEdgeOriginInfo) : this(segment, point, snapToEdgeOrigin)
        {
            this.SnapToEdgeOriginInfo = snapToEdgeOriginInfo;
        }

        public SegmentData Segment
        {
            get
            {
                return this.segment;
            }
            private set
            {
                this.segment = value;
            }
        }

        public Point Point
        {
            get
            {
                return this.point;
            }
            private set
            {
                this.point = value;
            }
        }

        public SnapToEdgeOrigin SnapToEdgeOrigin
        {
            get
            {
                return this.snapToEdgeOrigin;
            }

            internal set
            {
                this.snapToEdgeOrigin = value;
            }
        }

        public string SnapToEdgeOriginInfo
        {
            get
            {
                return this.snapToEdgeOriginInfo;
            }
            private set
            {
                this.snapToEdgeOriginInfo = value;
            }
        }
    }
}
