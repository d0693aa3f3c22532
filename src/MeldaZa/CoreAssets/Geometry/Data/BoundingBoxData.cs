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

        public bool Contains(Point point) => point.X >= MinX && point.X <= MaxX && point.Y >= MinY && point.Y <= MaxY;

        public BoundingBoxData Clone() => new BoundingBoxData(MinX, MaxX, MinY, MaxY);
    }
}
