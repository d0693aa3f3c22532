namespace GeometryCalculations
{
    using System;
    using MeldaZa.CoreAssets.Infrastructure.Data;

    /// <summary>
    /// A straight line in general form A·x + B·y + C = 0 through two points.
    /// </summary>
    public sealed class LineEquation
    {
        /// <summary>
        /// The X axis (y = 0).
        /// </summary>
        public static readonly LineEquation XAxis = new LineEquation(new Point(0, 0), new Point(1, 0));

        /// <summary>
        /// The Y axis (x = 0).
        /// </summary>
        public static readonly LineEquation YAxis = new LineEquation(new Point(0, 0), new Point(0, 1));

        private LineEquation(double a, double b, double c)
        {
            A = a;
            B = b;
            C = c;
        }

        public LineEquation(Point startPoint, Point endPoint)
            : this(endPoint.Y - startPoint.Y, startPoint.X - endPoint.X, (endPoint.X * startPoint.Y) - (startPoint.X * endPoint.Y))
        {
        }

        public double A { get; }

        public double B { get; }

        public double C { get; }

        /// <summary>
        /// The slope dy/dx; infinite for a vertical line.
        /// </summary>
        public double Tangent => B == 0 ? double.PositiveInfinity : -A / B;

        /// <summary>
        /// The unit vector along the line.
        /// </summary>
        public Vector GetDirectionComponent()
        {
            double length = Math.Sqrt((A * A) + (B * B));
            return length == 0 ? new Vector(0, 0) : new Vector(-B / length, A / length);
        }

        /// <summary>
        /// Whether this line is parallel to the other; useDoubleEpsilon picks the tighter
        /// tolerance.
        /// </summary>
        public bool IsParallelTo(LineEquation other, bool useDoubleEpsilon)
        {
            double cross = (A * other.B) - (B * other.A);
            return useDoubleEpsilon ? CoordinateComparer.EqualsZeroWithinDoubleEpsilon(cross) : CoordinateComparer.EqualsZero(cross);
        }

        /// <summary>
        /// The crossing point of the two lines, or null when they are parallel.
        /// </summary>
        public Point? GetIntersectionPoint(LineEquation other)
        {
            double determinant = (A * other.B) - (B * other.A);
            if (CoordinateComparer.EqualsZeroWithinDoubleEpsilon(determinant))
            {
                return null;
            }

            double x = ((B * other.C) - (other.B * C)) / determinant;
            double y = ((other.A * C) - (A * other.C)) / determinant;
            return new Point(x, y);
        }

        /// <summary>
        /// The line through the point at right angles to this one.
        /// </summary>
        public LineEquation GetPerpendicularThrough(Point point)
        {
            return new LineEquation(B, -A, (A * point.Y) - (B * point.X));
        }

        /// <summary>
        /// The foot of the perpendicular from the point onto this line.
        /// </summary>
        public Point GetPointOnLine(Point point)
        {
            return this.GetIntersectionPoint(this.GetPerpendicularThrough(point)) ?? point;
        }

        /// <summary>
        /// y at the given x (NaN or infinite for a vertical line).
        /// </summary>
        public double GetY(double x) => -((A * x) + C) / B;

        /// <summary>
        /// x at the given y (NaN or infinite for a horizontal line).
        /// </summary>
        public double GetX(double y) => -((B * y) + C) / A;
    }
}
