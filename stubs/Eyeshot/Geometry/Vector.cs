// Stand-in for devDept Eyeshot: vectors of devDept.Geometry (real arithmetic).
using System;
using System.Globalization;

namespace devDept.Geometry
{
    public class Vector2D : ICloneable
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Vector2D() { }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public virtual double Length => Math.Sqrt(X * X + Y * Y);

        public virtual object Clone() => new Vector2D(X, Y);

        public virtual void Normalize()
        {
            double l = Length;
            if (l == 0) return;
            X /= l;
            Y /= l;
        }

        /// <summary>Angle from a to b in radians, counter-clockwise positive, in (-pi, pi].</summary>
        public static double SignedAngleBetween(Vector2D a, Vector2D b)
        {
            return Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
        }

        public static Vector2D operator +(Vector2D a, Vector2D b) => new Vector2D(a.X + b.X, a.Y + b.Y);
        public static Vector2D operator -(Vector2D a, Vector2D b) => new Vector2D(a.X - b.X, a.Y - b.Y);
        public static Vector2D operator -(Vector2D a) => new Vector2D(-a.X, -a.Y);
        public static Vector2D operator *(Vector2D a, double d) => new Vector2D(a.X * d, a.Y * d);
        public static Vector2D operator *(double d, Vector2D a) => new Vector2D(a.X * d, a.Y * d);
        public static Vector2D operator /(Vector2D a, double d) => new Vector2D(a.X / d, a.Y / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
    }

    public class Vector3D : Vector2D
    {
        public double Z { get; set; }

        public Vector3D() { }

        public Vector3D(double x, double y, double z) : base(x, y)
        {
            Z = z;
        }

        public Vector3D(Point3D from, Point3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z) { }

        public static Vector3D AxisX => new Vector3D(1, 0, 0);
        public static Vector3D AxisY => new Vector3D(0, 1, 0);
        public static Vector3D AxisZ => new Vector3D(0, 0, 1);

        public override double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Point3D AsPoint => new Point3D(X, Y, Z);

        public override object Clone() => new Vector3D(X, Y, Z);

        public override void Normalize()
        {
            double l = Length;
            if (l == 0) return;
            X /= l;
            Y /= l;
            Z /= l;
        }

        public static Vector3D Subtract(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3D Cross(Vector3D a, Vector3D b) =>
            new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static double Dot(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3D operator -(Vector3D a, Vector3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3D operator -(Vector3D a) => new Vector3D(-a.X, -a.Y, -a.Z);
        public static Vector3D operator *(Vector3D a, double d) => new Vector3D(a.X * d, a.Y * d, a.Z * d);
        public static Vector3D operator *(double d, Vector3D a) => new Vector3D(a.X * d, a.Y * d, a.Z * d);
        public static double operator *(Vector3D a, Vector3D b) => Dot(a, b);
        public static Vector3D operator /(Vector3D a, double d) => new Vector3D(a.X / d, a.Y / d, a.Z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
    }
}
