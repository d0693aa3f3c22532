namespace MeldaZa.CoreAssets.Geometry.Data
{
    using MeldaZa.CoreAssets.Infrastructure.Data;

    /// <summary>
    /// A grid line: its location, angle in degrees and the segment drawn for it.
    /// </summary>
    public sealed class GridLineData
    {
        public Point Location { get; set; }

        public double Angle { get; set; }

        public SegmentData LineSegment { get; set; }

        public GeometryCalculations.LineEquation LineEquation => new GeometryCalculations.LineEquation(this.LineSegment.StartPoint, this.LineSegment.EndPoint);
    }
}
