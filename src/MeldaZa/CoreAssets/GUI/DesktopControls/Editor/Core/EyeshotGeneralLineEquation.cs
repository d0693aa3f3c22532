namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    using System;
    using devDept.Geometry;
    using GeometryCalculations;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;

    /// <summary>
    /// Line in the XY plane in general form A*x + B*y + C = 0.
    /// </summary>
    public sealed class EyeshotGeneralLineEquation
    {
        private EyeshotGeneralLineEquation(double a, double b, double c)
        {
            this.A = a;
            this.B = b;
            this.C = c;
        }

        /// <summary>
        /// The line through both points. With normalize, (A, B) is scaled to unit length, so
        /// A*x + B*y + C is the signed distance of (x, y) from the line.
        /// </summary>
        public EyeshotGeneralLineEquation(Point2D first, Point2D second, bool normalize)
            : this(second.Y - first.Y, first.X - second.X, (second.X * first.Y) - (first.X * second.Y))
        {
            if (normalize)
            {
                double length = Math.Sqrt((this.A * this.A) + (this.B * this.B));
                if (length > 0d)
                {
                    this.A /= length;
                    this.B /= length;
                    this.C /= length;
                }
            }
        }

        public double A { get; private set; }

        public double B { get; private set; }

        public double C { get; private set; }

        /// <summary>
        /// The perpendicular line through the point.
        /// </summary>
        public EyeshotGeneralLineEquation Normal(Point2D point)
        {
            return new EyeshotGeneralLineEquation(-this.B, this.A, (this.B * point.X) - (this.A * point.Y));
        }

        /// <summary>
        /// The crossing point, or null for parallel lines.
        /// </summary>
        public Point2D Intersection(EyeshotGeneralLineEquation other)
        {
            double determinant = (this.A * other.B) - (other.A * this.B);
            if (CoordinateComparer.EqualsZero(determinant))
            {
                return null;
            }

            return new Point2D(((this.B * other.C) - (other.B * this.C)) / determinant, ((other.A * this.C) - (this.A * other.C)) / determinant);
        }

        /// <summary>
        /// The crossing point with an extended snap line (Z = 0), or null when they are parallel.
        /// </summary>
        public Point3D Intersection3D(ExtendedSnapLineData line)
        {
            var through = new Point2D(line.Point.X + line.DirectionX, line.Point.Y + line.DirectionY);
            Point2D point = this.Intersection(new EyeshotGeneralLineEquation(line.Point, through, false));
            return point == null ? null : new Point3D(point.X, point.Y);
        }

        /// <summary>
        /// X of the line point at the given Y; infinite or NaN for a horizontal line.
        /// </summary>
        public double CalculateX(double y)
        {
            return -((this.B * y) + this.C) / this.A;
        }
    }
}
