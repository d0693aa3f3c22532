/*
 * Holds a segment together with its general line equation and bounding rectangle, both derived
 * from the segment's endpoints once in the constructor. The setters are private, so these values
 * never change after construction, and they are not recomputed if the segment's points later
 * change.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;


namespace GeometryCalculations
{
    internal sealed class SegmentSnapshot
    {
        private MeldaZa.CoreAssets.Geometry.Data.SegmentData segment;
        private LineEquation generalLineEquation;
        private MeldaZa.CoreAssets.Infrastructure.Data.Rect boundingRect;

        public SegmentSnapshot(MeldaZa.CoreAssets.Geometry.Data.SegmentData segment)
        {
            this.Segment = segment;
            // The line equation and the rectangle take the same start and end points, so both
            // describe the one segment.
            this.GeneralLineEquation = new LineEquation(segment.StartPoint, segment.EndPoint);
            this.BoundingRect = new MeldaZa.CoreAssets.Infrastructure.Data.Rect(
                segment.StartPoint,
                segment.EndPoint);
        }

        public MeldaZa.CoreAssets.Geometry.Data.SegmentData Segment
        {
            get => this.segment;
            private set => this.segment = value;
        }

        public LineEquation GeneralLineEquation
        {
            get => this.generalLineEquation;
            private set => this.generalLineEquation = value;
        }

        public MeldaZa.CoreAssets.Infrastructure.Data.Rect BoundingRect
        {
            get => this.boundingRect;
            private set => this.boundingRect = value;
        }
    }
}
