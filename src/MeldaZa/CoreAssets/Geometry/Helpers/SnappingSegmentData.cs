namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;

    /// <summary>
    /// A segment the cursor can snap to, with where it comes from in the model.
    /// </summary>
    public sealed class SnappingSegmentData : SegmentData
    {
        public SnappingSegmentData(SegmentData segment, SnapDataOrigin snapDataOrigin)
            : this(segment.StartPoint, segment.EndPoint, snapDataOrigin)
        {
        }

        public SnappingSegmentData(SegmentData segment, SnapDataOrigin snapDataOrigin, string snapOriginInfo)
            : this(segment.StartPoint, segment.EndPoint, snapDataOrigin)
        {
            this.SnapOriginInfo = snapOriginInfo;
        }

        public SnappingSegmentData(Point startPoint, Point endPoint, SnapDataOrigin snapDataOrigin)
            : base(startPoint, endPoint)
        {
            this.SnapDataOrigin = snapDataOrigin;
        }

        public SnapDataOrigin SnapDataOrigin { get; }

        /// <summary>
        /// A label for the origin (for a grid line, its label).
        /// </summary>
        public string SnapOriginInfo { get; }

        public object SourceObject { get; set; }

        public ShapeData SourceShape { get; set; }

        public PolygonData SourcePolygon { get; set; }

        public SegmentData SourceSegment { get; set; }
    }
}
