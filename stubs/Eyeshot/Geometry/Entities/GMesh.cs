// Stand-in for devDept Eyeshot: devDept.Geometry.Entities.GMesh and GPointCloud (triangle and point containers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Eyeshot.Entities;

namespace devDept.Geometry.Entities
{
    public class GMesh : Entity
    {
        public enum edgeStyleType
        {
            None,
            Free,
            FreeBoundary,
            Sharp,
            EdgesOnTop,
            HiddenLine,
        }

        public enum normalAveragingType
        {
            None,
            Averaged,
        }

        public GMesh() : base(entityNatureType.Mesh) { }

        public GMesh(IList<Point3D> vertices, IList<IndexTriangle> triangles) : base(entityNatureType.Mesh)
        {
            Vertices = vertices?.ToArray() ?? new Point3D[0];
            Triangles = triangles?.ToArray() ?? new IndexTriangle[0];
        }

        public GMesh(GMesh another) : base(another)
        {
            Vertices = another.Vertices.Select(v => (Point3D)v.Clone()).ToArray();
            Triangles = another.Triangles.Select(t => (IndexTriangle)t.Clone()).ToArray();
            EdgeStyle = another.EdgeStyle;
            NormalAveragingMode = another.NormalAveragingMode;
            SmoothingAngle = another.SmoothingAngle;
        }

        protected GMesh(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public IndexTriangle[] Triangles { get; set; } = new IndexTriangle[0];

        public edgeStyleType EdgeStyle { get; set; }

        public normalAveragingType NormalAveragingMode { get; set; }

        public double SmoothingAngle { get; set; }

        /// <summary>True when the mesh has triangles, every index points at a vertex and no coordinate is NaN or infinite.</summary>
        public bool IsValid(object traversalParams)
        {
            if (Vertices == null || Triangles == null || Triangles.Length == 0) return false;
            int n = Vertices.Length;
            foreach (var t in Triangles)
            {
                if (t == null || t.V1 < 0 || t.V2 < 0 || t.V3 < 0 || t.V1 >= n || t.V2 >= n || t.V3 >= n) return false;
            }
            foreach (var v in Vertices)
            {
                if (v == null || double.IsNaN(v.X) || double.IsNaN(v.Y) || double.IsNaN(v.Z)
                    || double.IsInfinity(v.X) || double.IsInfinity(v.Y) || double.IsInfinity(v.Z)) return false;
            }
            return true;
        }

        public override object Clone() => new GMesh(this);
    }

    public class GPointCloud : Entity
    {
        public enum natureType
        {
            Square,
            Circle,
        }

        public GPointCloud(IList<Point3D> points, float pointSize = 1f) : base(entityNatureType.Point)
        {
            Vertices = points?.ToArray() ?? new Point3D[0];
            PointSize = pointSize;
        }

        public GPointCloud(int numPoints, float pointSize, natureType nature) : base(entityNatureType.Point)
        {
            Vertices = new Point3D[numPoints];
            PointSize = pointSize;
            NatureType = nature;
        }

        public GPointCloud(GPointCloud another) : base(another)
        {
            Vertices = another.Vertices?.Select(v => (Point3D)v?.Clone()).ToArray();
            PointSize = another.PointSize;
            NatureType = another.NatureType;
        }

        protected GPointCloud(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public float PointSize { get; set; }

        public natureType NatureType { get; set; }

        public override object Clone() => new GPointCloud(this);
    }
}
