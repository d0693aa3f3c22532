using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// Axis-aligned bounding rectangle of points in the XY plane.
    /// </summary>
    public sealed class BoundingBoxData : BoundingBoxDataLight
    {
        public BoundingBoxData()
        {
        }

        public BoundingBoxData(double minX, double maxX, double minY, double maxY) : base(minX, maxX, minY, maxY)
        {
        }

        public BoundingBoxData(Point first, Point second)
            : base(Math.Min(first.X, second.X), Math.Max(first.X, second.X), Math.Min(first.Y, second.Y), Math.Max(first.Y, second.Y))
        {
        }

        public BoundingBoxData(IEnumerable<Point> points) : base(points)
        {
        }

        public BoundingBoxData(BoundingBoxDataLight other) : base(other.MinX, other.MaxX, other.MinY, other.MaxY)
        {
        }

        public static BoundingBoxData FromPoints(IEnumerable<Point> points) => new BoundingBoxData(points);

        public Point GetCenter() => CenterPoint();

        /// <summary>
        /// True when the rectangles share any point, touching edges included.
        /// </summary>
        public bool Overlaps(BoundingBoxDataLight other) => Intersect(other);

        public bool isBoundingBoxIntersectWithOther(BoundingBoxDataLight other) => Intersect(other);

        public bool IntersectsWith(BoundingBoxDataLight other) => Intersect(other);

        /// <summary>
        /// The four edges, counter-clockwise from the bottom-left corner.
        /// </summary>
        public IEnumerable<SegmentData> Segments
        {
            get
            {
                var bottomLeft = new Point(MinX, MinY);
                var bottomRight = new Point(MaxX, MinY);
                var topRight = new Point(MaxX, MaxY);
                var topLeft = new Point(MinX, MaxY);
                yield return new SegmentData(bottomLeft, bottomRight);
                yield return new SegmentData(bottomRight, topRight);
                yield return new SegmentData(topRight, topLeft);
                yield return new SegmentData(topLeft, bottomLeft);
            }
        }

        /// <summary>
        /// True when the horizontal line at y runs through the inside of the box, from x to the
        /// right edge.
        /// </summary>
        public bool IsFullyCoveringBottomBorderOfTrapez(double x, double y) => y > MinY && y < MaxY && x <= MaxX;

        public BoundingBoxData Clone() => new BoundingBoxData(MinX, MaxX, MinY, MaxY);
    }
}
