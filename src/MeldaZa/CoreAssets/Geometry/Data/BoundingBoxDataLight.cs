using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// Axis-aligned rectangle in the XY plane given by its four limits.
    /// </summary>
    public class BoundingBoxDataLight
    {
        public BoundingBoxDataLight()
        {
        }

        public BoundingBoxDataLight(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }

        public BoundingBoxDataLight(IEnumerable<Point> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            var list = points as IList<Point> ?? points.ToList();
            if (list.Count == 0)
                return;
            MinX = list.Min(p => p.X);
            MaxX = list.Max(p => p.X);
            MinY = list.Min(p => p.Y);
            MaxY = list.Max(p => p.Y);
        }

        public double MinX { get; set; }

        public double MaxX { get; set; }

        public double MinY { get; set; }

        public double MaxY { get; set; }

        public double Width => MaxX - MinX;

        public double Height => MaxY - MinY;

        public bool Contains(Point point) => point.X >= MinX && point.X <= MaxX && point.Y >= MinY && point.Y <= MaxY;

        /// <summary>
        /// True when the other rectangle lies wholly inside this one, edges included.
        /// </summary>
        public bool Contains(BoundingBoxDataLight other) =>
            other != null && other.MinX >= MinX && other.MaxX <= MaxX && other.MinY >= MinY && other.MaxY <= MaxY;

        public Point CenterPoint() => new Point((MinX + MaxX) / 2, (MinY + MaxY) / 2);

        /// <summary>
        /// True when the two rectangles share any point, touching edges included.
        /// </summary>
        public bool Intersect(BoundingBoxDataLight other)
        {
            if (other == null)
                return false;
            return MinX <= other.MaxX && other.MinX <= MaxX && MinY <= other.MaxY && other.MinY <= MaxY;
        }
    }
}
