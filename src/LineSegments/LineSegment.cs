namespace LineSegments
{
    using MeldaZa.CoreAssets.Infrastructure.Data;

    internal sealed class LineSegment
    {
        /// <summary>
        /// Stores both points as given, with no check that they differ.
        /// </summary>
        public LineSegment(Point3D a, Point3D b)
        {
            StartPoint = a;
            EndPoint = b;
        }

        /// <summary>Gets the start point of the segment.</summary>
        /// <value>The start point.</value>
        public Point3D StartPoint { get; private set; }

        /// <summary>Gets the end point of the segment.</summary>
        /// <value>The end point.</value>
        public Point3D EndPoint { get; private set; }
    }
}
