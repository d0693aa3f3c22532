// Stand-in for devDept Eyeshot: devDept.Geometry transformations (4x4 matrices) and Quaternion.
using System;

namespace devDept.Geometry
{
    public class Transformation : ICloneable
    {
        /// <summary>Row-major 4x4 matrix.</summary>
        public double[,] Matrix { get; } = new double[4, 4];

        public Transformation()
        {
            for (int i = 0; i < 4; i++) Matrix[i, i] = 1;
        }

        public Point3D Apply(Point3D p)
        {
            var m = Matrix;
            double w = m[3, 0] * p.X + m[3, 1] * p.Y + m[3, 2] * p.Z + m[3, 3];
            if (w == 0) w = 1;
            return new Point3D(
                (m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3]) / w,
                (m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3]) / w,
                (m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]) / w);
        }

        public Vector3D Apply(Vector3D v)
        {
            var m = Matrix;
            return new Vector3D(
                m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        public virtual object Clone()
        {
            var t = new Transformation();
            Array.Copy(Matrix, t.Matrix, 16);
            return t;
        }
    }

    public class Identity : Transformation
    {
    }

    public class Translation : Transformation
    {
        public Translation(double dx, double dy, double dz)
        {
            Matrix[0, 3] = dx;
            Matrix[1, 3] = dy;
            Matrix[2, 3] = dz;
        }

        public Translation(Vector3D v) : this(v.X, v.Y, v.Z) { }
    }

    public class Rotation : Transformation
    {
        /// <summary>Rotation by angle (radians) about axis through center (Rodrigues).</summary>
        public Rotation(double angle, Vector3D axis, Point3D center)
        {
            var u = (Vector3D)axis.Clone();
            u.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = u.X, y = u.Y, z = u.Z;
            Matrix[0, 0] = t * x * x + c; Matrix[0, 1] = t * x * y - s * z; Matrix[0, 2] = t * x * z + s * y;
            Matrix[1, 0] = t * x * y + s * z; Matrix[1, 1] = t * y * y + c; Matrix[1, 2] = t * y * z - s * x;
            Matrix[2, 0] = t * x * z - s * y; Matrix[2, 1] = t * y * z + s * x; Matrix[2, 2] = t * z * z + c;
            // Translation so that center stays fixed: T = c - R c.
            for (int i = 0; i < 3; i++)
                Matrix[i, 3] = (i == 0 ? center.X : i == 1 ? center.Y : center.Z)
                    - (Matrix[i, 0] * center.X + Matrix[i, 1] * center.Y + Matrix[i, 2] * center.Z);
        }

        public Rotation(double angle, Vector3D axis) : this(angle, axis, new Point3D(0, 0, 0)) { }
    }

    public class Quaternion : ICloneable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        public Quaternion() : this(0, 0, 0, 1) { }

        public Quaternion(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public object Clone() => new Quaternion(X, Y, Z, W);
    }
}
