// Stand-in for devDept Eyeshot: devDept.Eyeshot.Entities.Region (planar area bounded by contours, with a
// real triangulation and point tests) and PointCloud.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Geometry;
using devDept.Geometry.Entities;

namespace devDept.Eyeshot.Entities
{
    /// <summary>
    /// Keeps a planar region as contour curves and triangulates them in plane coordinates when it
    /// is built, storing the result in Vertices and Triangles. It also offers an even-odd inside
    /// test and a contour distance test. Unlike Eyeshot, nothing is rendered.
    /// </summary>
    public class Region : Entity
    {
        /// <summary>Region bounded by contours (the first is the outer one, later ones are holes).</summary>
        public Region(IList<ICurve> contours, Plane plane, bool simplify) : base(entityNatureType.Mesh)
        {
            Plane = plane;
            ContourList = contours.ToList();
            Triangulate();
        }

        public Region(ICurve contour, Plane plane) : this(new List<ICurve> { contour }, plane, true) { }

        public Region(Region another) : base(another)
        {
            Plane = (Plane)another.Plane.Clone();
            ContourList = another.ContourList.ToList();
            Triangles = another.Triangles.Select(t => (IndexTriangle)t.Clone()).ToArray();
            EdgeColor = another.EdgeColor;
        }

        /// <summary>
        /// Reads nothing back from the stream, so the region returns on the XY plane with no
        /// contours and no vertices. Eyeshot restores its data here.
        /// </summary>
        protected Region(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Plane = Plane.XY;
            ContourList = new List<ICurve>();
            Vertices = new Point3D[0];
        }

        public Plane Plane { get; set; }

        public List<ICurve> ContourList { get; }

        public IndexTriangle[] Triangles { get; private set; } = new IndexTriangle[0];

        public Color EdgeColor { get; set; } = Color.Black;

        public float LineSize { get; set; } = 1f;

        public static Region CreatePolygon(params Point3D[] points) =>
            new Region(new List<ICurve> { new LinearPath(points) }, Plane.XY, true);

        public static Region CreateRectangle(double x, double y, double width, double height) =>
            new Region(new List<ICurve> { new LinearPath(x, y, width, height) }, Plane.XY, true);

        private List<List<Point3D>> ContourPoints()
        {
            var result = new List<List<Point3D>>();
            foreach (var c in ContourList)
            {
                if (c is Circle circle)
                {
                    const int n = 64;
                    result.Add(Enumerable.Range(0, n).Select(i =>
                        circle.Center
                        + circle.Plane.AxisX * (circle.Radius * Math.Cos(2 * Math.PI * i / n))
                        + circle.Plane.AxisY * (circle.Radius * Math.Sin(2 * Math.PI * i / n))).ToList());
                }
                else if (c is Entity e && e.Vertices != null)
                {
                    result.Add(e.Vertices.ToList());
                }
            }
            return result;
        }

        private void Triangulate()
        {
            var rings = ContourPoints();
            Vertices = rings.SelectMany(r => r).ToArray();
            if (rings.Count == 0)
            {
                Vertices = new Point3D[0];
                return;
            }
            var local = rings.Select(r => (IList<Point2D>)r.Select(p => ToPlane(p)).ToList()).ToList();
            if (Utility.Triangulate(local[0], local.Skip(1).ToList(), true, out var vertices, out var triangles))
            {
                Vertices = vertices.Select(Plane.PointAt).ToArray();
                Triangles = triangles;
            }
        }

        private Point2D ToPlane(Point3D p)
        {
            var d = Vector3D.Subtract(p, Plane.Origin);
            return new Point2D(Vector3D.Dot(d, Plane.AxisX), Vector3D.Dot(d, Plane.AxisY));
        }

        /// <summary>Even-odd test of the point (in plane coordinates) against all contours.</summary>
        public bool IsPointInside(Point2D point)
        {
            bool inside = false;
            foreach (var ring in ContourPoints())
            {
                var pts = ring.Select(ToPlane).ToList();
                for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
                {
                    if ((pts[i].Y > point.Y) != (pts[j].Y > point.Y) &&
                        point.X < (pts[j].X - pts[i].X) * (point.Y - pts[i].Y) / (pts[j].Y - pts[i].Y) + pts[i].X)
                        inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>True when the point lies within tolerance of a contour edge.</summary>
        public bool IsPointOnContour(Point3D point, double tolerance)
        {
            foreach (var ring in ContourPoints())
            {
                for (int i = 0; i < ring.Count; i++)
                {
                    var seg = new Segment3D(ring[i], ring[(i + 1) % ring.Count]);
                    if (Point3D.Distance(seg.PointAt(seg.ClosestPointTo(point)), point) <= tolerance) return true;
                }
            }
            return false;
        }

        public override void TransformBy(Transformation transform)
        {
            foreach (var c in ContourList.OfType<Entity>()) c.TransformBy(transform);
            Plane = new Plane(transform.Apply(Plane.Origin), transform.Apply(Plane.AxisX), transform.Apply(Plane.AxisY));
            base.TransformBy(transform);
        }

        public override object Clone() => new Region(this);
    }

    public class PointCloud : GPointCloud
    {
        public PointCloud(IList<Point3D> points) : base(points) { }

        public PointCloud(IList<Point3D> points, float pointSize) : base(points, pointSize) { }

        public PointCloud(int numPoints, float pointSize, natureType nature) : base(numPoints, pointSize, nature) { }

        public PointCloud(PointCloud another) : base(another) { }

        protected PointCloud(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override object Clone() => new PointCloud(this);
    }
}
