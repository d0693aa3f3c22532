// Stand-in for devDept Eyeshot: devDept.Geometry segments.
using System;

namespace devDept.Geometry
{
    public class Segment2D
    {
        public Point2D P0 { get; set; }
        public Point2D P1 { get; set; }

        public Segment2D(Point2D p0, Point2D p1)
        {
            P0 = p0;
            P1 = p1;
        }
    }

    public class Segment3D
    {
        public Point3D P0 { get; set; }
        public Point3D P1 { get; set; }

        public Segment3D(Point3D p0, Point3D p1)
        {
            P0 = p0;
            P1 = p1;
        }

        public double Length => Point3D.Distance(P0, P1);

        /// <summary>Point at parameter t: P0 at 0, P1 at 1.</summary>
        public Point3D PointAt(double t) =>
            new Point3D(P0.X + (P1.X - P0.X) * t, P0.Y + (P1.Y - P0.Y) * t, P0.Z + (P1.Z - P0.Z) * t);

        /// <summary>Parameter (0 at P0, 1 at P1) of the segment point nearest to p.</summary>
        public double ClosestPointTo(Point3D p)
        {
            var d = Vector3D.Subtract(P1, P0);
            double l2 = Vector3D.Dot(d, d);
            if (l2 == 0) return 0;
            double t = Vector3D.Dot(Vector3D.Subtract(p, P0), d) / l2;
            return Math.Max(0, Math.Min(1, t));
        }
    }
}
