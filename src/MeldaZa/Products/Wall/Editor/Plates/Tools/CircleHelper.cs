using System;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// A circle in the plane: its centre and radius.
    /// </summary>
    public sealed class CircleData
    {
        public CircleData(Point center, double radius)
        {
            Center = center;
            Radius = radius;
        }

        public Point Center { get; }

        public double Radius { get; }
    }

    /// <summary>
    /// Circle construction for the circle plate tools.
    /// </summary>
    internal static class CircleHelper
    {
        /// <summary>
        /// The circle through three points (circumcircle), or null when the points are collinear
        /// or two of them coincide. For example (0,0), (2,0) and (0,2) give centre (1,1) and
        /// radius √2.
        /// </summary>
        public static CircleData CalculateFromThreePoints(Point first, Point second, Point third)
        {
            double d = 2 * (first.X * (second.Y - third.Y) + second.X * (third.Y - first.Y) + third.X * (first.Y - second.Y));
            if (Math.Abs(d) < 1e-12)
            {
                return null;
            }

            double s1 = first.X * first.X + first.Y * first.Y;
            double s2 = second.X * second.X + second.Y * second.Y;
            double s3 = third.X * third.X + third.Y * third.Y;
            double x = (s1 * (second.Y - third.Y) + s2 * (third.Y - first.Y) + s3 * (first.Y - second.Y)) / d;
            double y = (s1 * (third.X - second.X) + s2 * (first.X - third.X) + s3 * (second.X - first.X)) / d;
            double radius = Math.Sqrt((first.X - x) * (first.X - x) + (first.Y - y) * (first.Y - y));
            return new CircleData(new Point(x, y), radius);
        }
    }
}
