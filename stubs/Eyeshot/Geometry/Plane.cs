// Stand-in for devDept Eyeshot: devDept.Geometry.Plane (origin and orthonormal axes).
using System;

namespace devDept.Geometry
{
    public class Plane : ICloneable
    {
        public Point3D Origin { get; set; }
        public Vector3D AxisX { get; set; }
        public Vector3D AxisY { get; set; }
        public Vector3D AxisZ { get; set; }

        public Plane() : this(new Point3D(0, 0, 0), Vector3D.AxisX, Vector3D.AxisY) { }

        /// <summary>Plane through origin with the given normal; the X axis is chosen perpendicular to it.</summary>
        public Plane(Point3D origin, Vector3D normal)
        {
            var z = (Vector3D)normal.Clone();
            z.Normalize();
            // The X axis is the world axis least aligned with the normal, made perpendicular.
            Vector3D seed = Math.Abs(z.X) < 0.9 ? Vector3D.AxisX : Vector3D.AxisY;
            var y = Vector3D.Cross(z, seed);
            y.Normalize();
            var x = Vector3D.Cross(y, z);
            x.Normalize();
            Origin = (Point3D)origin.Clone();
            AxisX = x;
            AxisY = y;
            AxisZ = z;
        }

        /// <summary>Plane through origin spanned by xAxis and yAxis (yAxis is made perpendicular to xAxis).</summary>
        public Plane(Point3D origin, Vector3D xAxis, Vector3D yAxis)
        {
            var x = (Vector3D)xAxis.Clone();
            x.Normalize();
            var z = Vector3D.Cross(x, yAxis);
            z.Normalize();
            var y = Vector3D.Cross(z, x);
            y.Normalize();
            Origin = (Point3D)origin.Clone();
            AxisX = x;
            AxisY = y;
            AxisZ = z;
        }

        public static Plane XY => new Plane(new Point3D(0, 0, 0), Vector3D.AxisX, Vector3D.AxisY);
        public static Plane YX => new Plane(new Point3D(0, 0, 0), Vector3D.AxisY, Vector3D.AxisX);

        public Point3D PointAt(double u, double v) =>
            new Point3D(Origin.X + u * AxisX.X + v * AxisY.X,
                        Origin.Y + u * AxisX.Y + v * AxisY.Y,
                        Origin.Z + u * AxisX.Z + v * AxisY.Z);

        public Point3D PointAt(Point2D p) => PointAt(p.X, p.Y);

        /// <summary>Signed distance of p from the plane along its normal.</summary>
        public double DistanceTo(Point3D p) =>
            (p.X - Origin.X) * AxisZ.X + (p.Y - Origin.Y) * AxisZ.Y + (p.Z - Origin.Z) * AxisZ.Z;

        public object Clone() => new Plane((Point3D)Origin.Clone(), (Vector3D)AxisX.Clone(), (Vector3D)AxisY.Clone());
    }
}
