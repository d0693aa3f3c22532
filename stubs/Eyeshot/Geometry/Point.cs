// Stand-in for devDept Eyeshot: points of devDept.Geometry (value equality, real arithmetic).
using System;
using System.Globalization;

namespace devDept.Geometry
{
    public class Point2D : ICloneable
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2D() { }

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public virtual object Clone() => new Point2D(X, Y);

        public static double Distance(Point2D a, Point2D b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Equal X and Y (a null operand equals only null).</summary>
        public static bool operator ==(Point2D a, Point2D b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point2D a, Point2D b) => !(a == b);

        public override bool Equals(object obj) => obj is Point2D p && !(obj is Point3D) && !(this is Point3D) && this == p;

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);

        public static Point2D operator +(Point2D a, Point2D b) => new Point2D(a.X + b.X, a.Y + b.Y);
        public static Point2D operator +(Point2D a, Vector2D b) => new Point2D(a.X + b.X, a.Y + b.Y);
        public static Point2D operator -(Point2D a, Point2D b) => new Point2D(a.X - b.X, a.Y - b.Y);
        public static Point2D operator -(Point2D a, Vector2D b) => new Point2D(a.X - b.X, a.Y - b.Y);
        public static Point2D operator *(Point2D a, double d) => new Point2D(a.X * d, a.Y * d);
        public static Point2D operator *(double d, Point2D a) => new Point2D(a.X * d, a.Y * d);
        public static Point2D operator /(Point2D a, double d) => new Point2D(a.X / d, a.Y / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
    }

    public class Point3D : Point2D
    {
        public double Z { get; set; }

        public Point3D() { }

        public Point3D(double x, double y) : base(x, y) { }

        public Point3D(double x, double y, double z) : base(x, y)
        {
            Z = z;
        }

        public Vector3D AsVector => new Vector3D(X, Y, Z);

        public override object Clone() => new Point3D(X, Y, Z);

        public double DistanceTo(Point3D other) => Distance(this, other);

        public static double Distance(Point3D a, Point3D b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public override bool Equals(object obj) => obj is Point3D p && this == p;

        public override int GetHashCode() => base.GetHashCode() ^ (Z.GetHashCode() * 31);

        /// <summary>Equal X, Y and Z (a null operand equals only null).</summary>
        public static bool operator ==(Point3D a, Point3D b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Point3D a, Point3D b) => !(a == b);

        public static Point3D operator +(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3D operator +(Point3D a, Vector3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3D operator -(Point3D a, Point3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3D operator -(Point3D a, Vector3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3D operator -(Point3D a) => new Point3D(-a.X, -a.Y, -a.Z);
        public static Point3D operator *(Point3D a, double d) => new Point3D(a.X * d, a.Y * d, a.Z * d);
        public static Point3D operator *(double d, Point3D a) => new Point3D(a.X * d, a.Y * d, a.Z * d);
        public static Point3D operator /(Point3D a, double d) => new Point3D(a.X / d, a.Y / d, a.Z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
    }
}
