// Stand-in for devDept Eyeshot: curve entities of devDept.Eyeshot.Entities (Line, LinearPath, Circle);
// they keep their geometry and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    public class Line : Entity, ICurve
    {
        public Line(Point3D start, Point3D end) : base(entityNatureType.Curve)
        {
            Vertices = new[] { start, end };
        }

        public Line(double x1, double y1, double x2, double y2) : this(new Point3D(x1, y1), new Point3D(x2, y2)) { }

        public Line(double x1, double y1, double z1, double x2, double y2, double z2) : this(new Point3D(x1, y1, z1), new Point3D(x2, y2, z2)) { }

        public Line(Plane sketchPlane, double x1, double y1, double x2, double y2) : this(sketchPlane.PointAt(x1, y1), sketchPlane.PointAt(x2, y2)) { }

        public Line(Plane sketchPlane, Point2D start, Point2D end) : this(sketchPlane.PointAt(start), sketchPlane.PointAt(end)) { }

        public Line(Segment2D segment) : this(new Point3D(segment.P0.X, segment.P0.Y), new Point3D(segment.P1.X, segment.P1.Y)) { }

        public Line(Segment3D segment) : this((Point3D)segment.P0.Clone(), (Point3D)segment.P1.Clone()) { }

        public Line(Line another) : base(another) { }

        /// <summary>
        /// Nothing is read from the serialization data, so a deserialized line has both ends at the
        /// origin, unlike Eyeshot, which restores the stored points.
        /// </summary>
        protected Line(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Vertices = new[] { new Point3D(), new Point3D() };
        }

        public Point3D StartPoint
        {
            get => Vertices[0];
            set => Vertices[0] = value;
        }

        public Point3D EndPoint
        {
            get => Vertices[1];
            set => Vertices[1] = value;
        }

        public double Length() => Point3D.Distance(StartPoint, EndPoint);

        public override object Clone() => new Line(this);
    }

    public class LinearPath : Entity, ICurve
    {
        public LinearPath(ICollection<Point3D> points) : base(entityNatureType.Curve)
        {
            Vertices = points.ToArray();
        }

        public LinearPath(params Point3D[] points) : this((ICollection<Point3D>)points) { }

        public LinearPath(Plane sketchPlane, params Point2D[] points) : this(points.Select(sketchPlane.PointAt).ToArray()) { }

        /// <summary>Closed rectangle from the origin.</summary>
        public LinearPath(double width, double height) : this(0, 0, width, height) { }

        /// <summary>Closed rectangle with its lower-left corner at (x, y).</summary>
        public LinearPath(double x, double y, double width, double height)
            : this(new Point3D(x, y), new Point3D(x + width, y), new Point3D(x + width, y + height), new Point3D(x, y + height), new Point3D(x, y)) { }

        public LinearPath(LinearPath another) : base(another) { }

        protected LinearPath(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Vertices = new Point3D[0];
        }

        public override object Clone() => new LinearPath(this);
    }

    public class Circle : Entity, ICurve
    {
        public Circle(Plane plane, Point3D center, double radius) : base(entityNatureType.Curve)
        {
            Plane = plane;
            Center = center;
            Radius = radius;
            // Vertices stay empty, so Regen finds no bounding box for a circle in this stub,
            // whereas Eyeshot tessellates the circle into vertices when it regenerates.
            Vertices = new Point3D[0];
        }

        public Circle(Point3D center, double radius) : this(Plane.XY, center, radius) { }

        public Circle(double x, double y, double z, double radius) : this(new Point3D(x, y, z), radius) { }

        public Circle(Plane plane, double radius) : this(plane, (Point3D)plane.Origin.Clone(), radius) { }

        public Circle(Plane plane, Point2D center, double radius) : this(plane, plane.PointAt(center), radius) { }

        public Circle(Plane plane, Point2D p1, Point2D p2, Point2D p3) : this(plane.PointAt(p1), plane.PointAt(p2), plane.PointAt(p3)) { }

        /// <summary>The circle through three points (circumcircle).</summary>
        public Circle(Point3D p1, Point3D p2, Point3D p3) : base(entityNatureType.Curve)
        {
            var a = Vector3D.Subtract(p2, p1);
            var b = Vector3D.Subtract(p3, p1);
            var n = Vector3D.Cross(a, b);
            double n2 = Vector3D.Dot(n, n);
            if (n2 == 0) throw new ArgumentException("The three points are collinear.");
            // center = p1 + (|a|^2 (b x n) + |b|^2 (n x a)) / (2 |n|^2)
            var t1 = Vector3D.Cross(b, n) * Vector3D.Dot(a, a);
            var t2 = Vector3D.Cross(n, a) * Vector3D.Dot(b, b);
            Center = p1 + (t1 + t2) / (2 * n2);
            Radius = Point3D.Distance(Center, p1);
            Plane = new Plane(Center, a, b);
            Vertices = new Point3D[0];
        }

        public Circle(Circle another) : base(another)
        {
            Plane = (Plane)another.Plane.Clone();
            Center = (Point3D)another.Center.Clone();
            Radius = another.Radius;
        }

        protected Circle(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Plane = Plane.XY;
            Center = new Point3D();
            Vertices = new Point3D[0];
        }

        public Plane Plane { get; set; }
        public Point3D Center { get; set; }
        public double Radius { get; set; }

        public override void TransformBy(Transformation transform)
        {
            // Only the centre is moved here; the plane keeps its old origin and axes, unlike
            // Eyeshot's Circle, which transforms its plane as well.
            Center = transform.Apply(Center);
            base.TransformBy(transform);
        }

        public override object Clone() => new Circle(this);
    }
}
