// Stand-in for devDept Eyeshot: devDept.Eyeshot.Entities.Mesh and Solid, triangle containers with real
// planar creation, splitting and extrusion; drawing does nothing, solid booleans are not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Geometry;
using devDept.Geometry.Entities;

namespace devDept.Eyeshot.Entities
{
    public enum textureMappingType
    {
        Default,
        Plate,
        Cylindrical,
        Spherical,
    }

    public class Mesh : GMesh
    {
        public Mesh() { }

        public Mesh(IList<Point3D> vertices, IList<IndexTriangle> triangles) : base(vertices, triangles) { }

        public Mesh(Mesh another) : base(another)
        {
            LightWeight = another.LightWeight;
            ShaderType = another.ShaderType;
            WireframeColor = another.WireframeColor;
            EdgesColor = another.EdgesColor;
        }

        protected Mesh(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public bool LightWeight { get; set; }

        public devDept.Graphics.shaderType ShaderType { get; set; }

        /// <summary>Colour of the wireframe; null draws it in the entity's own colour.</summary>
        public System.Drawing.Color? WireframeColor { get; set; }

        public System.Drawing.Color EdgesColor { get; set; } = System.Drawing.Color.Black;

        /// <summary>Edges computed by ComputeEdges: every distinct triangle side.</summary>
        public IndexLine[] Edges { get; private set; } = new IndexLine[0];

        public void ComputeEdges()
        {
            var seen = new HashSet<(int, int)>();
            var edges = new List<IndexLine>();
            foreach (var t in Triangles)
            {
                foreach (var (a, b) in new[] { (t.V1, t.V2), (t.V2, t.V3), (t.V3, t.V1) })
                {
                    var key = a < b ? (a, b) : (b, a);
                    if (seen.Add(key)) edges.Add(new IndexLine(key.Item1, key.Item2));
                }
            }
            Edges = edges.ToArray();
        }

        /// <summary>
        /// No normals are computed in this stub, while Eyeshot recomputes the mesh normals here.
        /// </summary>
        public void UpdateNormals()
        {
        }

        /// <summary>
        /// The mapping type and the U and V scales are ignored, so no texture coordinates are made,
        /// unlike Eyeshot, which computes them for the material.
        /// </summary>
        public void ApplyMaterial(string materialName, textureMappingType mapping, double scaleU, double scaleV)
        {
            MaterialName = materialName;
        }

        protected virtual void DrawEdges(DrawParams data)
        {
        }

        /// <summary>
        /// Triangulates the closed planar contour (points on plane) into a mesh.
        /// </summary>
        public static Mesh CreatePlanar(Plane plane, IList<Point3D> contour)
        {
            var local = contour.Select(p => ToPlane(plane, p)).ToList();
            if (!Utility.Triangulate(local, new List<IList<Point2D>>(), true, out var vertices, out var triangles))
                return new Mesh(new Point3D[0], new IndexTriangle[0]);
            return new Mesh(vertices.Select(plane.PointAt).ToArray(), triangles);
        }

        private static Point2D ToPlane(Plane plane, Point3D p)
        {
            var d = Vector3D.Subtract(p, plane.Origin);
            return new Point2D(Vector3D.Dot(d, plane.AxisX), Vector3D.Dot(d, plane.AxisY));
        }

        /// <summary>
        /// Cuts the mesh by the plane into the part on the normal's side and the part behind it.
        /// Fails when the plane does not cross the mesh.
        /// </summary>
        public booleanFailureType SplitBy(Plane plane, out Mesh[] result)
        {
            result = null;
            var above = new Builder();
            var below = new Builder();
            foreach (var t in Triangles)
            {
                var pts = new[] { Vertices[t.V1], Vertices[t.V2], Vertices[t.V3] };
                var dist = pts.Select(plane.DistanceTo).ToArray();
                ClipTriangle(pts, dist, 1, above);
                ClipTriangle(pts, dist, -1, below);
            }
            if (above.Triangles.Count == 0 || below.Triangles.Count == 0) return booleanFailureType.NoIntersection;
            result = new[] { above.ToMesh(this), below.ToMesh(this) };
            return booleanFailureType.Success;
        }

        private static void ClipTriangle(Point3D[] pts, double[] dist, int side, Builder target)
        {
            // Sutherland-Hodgman clipping of one triangle against the half-space side * distance >= 0.
            var poly = new List<Point3D>();
            for (int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3;
                double di = side * dist[i], dj = side * dist[j];
                if (di >= 0) poly.Add(pts[i]);
                if ((di > 0 && dj < 0) || (di < 0 && dj > 0))
                {
                    double s = di / (di - dj);
                    poly.Add(new Point3D(pts[i].X + (pts[j].X - pts[i].X) * s,
                                         pts[i].Y + (pts[j].Y - pts[i].Y) * s,
                                         pts[i].Z + (pts[j].Z - pts[i].Z) * s));
                }
            }
            for (int k = 1; k + 1 < poly.Count; k++)
                target.Add(poly[0], poly[k], poly[k + 1]);
        }

        private sealed class Builder
        {
            private readonly Dictionary<(double, double, double), int> index = new Dictionary<(double, double, double), int>();
            public readonly List<Point3D> Vertices = new List<Point3D>();
            public readonly List<IndexTriangle> Triangles = new List<IndexTriangle>();

            private int IndexOf(Point3D p)
            {
                var key = (p.X, p.Y, p.Z);
                if (!index.TryGetValue(key, out var i))
                {
                    i = Vertices.Count;
                    index[key] = i;
                    Vertices.Add((Point3D)p.Clone());
                }
                return i;
            }

            public void Add(Point3D a, Point3D b, Point3D c)
            {
                int ia = IndexOf(a), ib = IndexOf(b), ic = IndexOf(c);
                if (ia != ib && ib != ic && ia != ic) Triangles.Add(new IndexTriangle(ia, ib, ic));
            }

            public Mesh ToMesh(Mesh source)
            {
                var m = new Mesh(Vertices, Triangles);
                m.CopyFrom(source);
                m.Vertices = Vertices.ToArray();
                m.EdgeStyle = source.EdgeStyle;
                return m;
            }
        }

        /// <summary>
        /// Extrudes the planar mesh along (dx, dy, dz) into a closed prism: the original triangles
        /// reversed, the moved copy, and a quad on every boundary edge.
        /// </summary>
        public void ExtrudePlanar(double dx, double dy, double dz)
        {
            int n = Vertices.Length;
            var vertices = Vertices.Concat(Vertices.Select(v => new Point3D(v.X + dx, v.Y + dy, v.Z + dz))).ToArray();
            var triangles = new List<IndexTriangle>();
            var edgeCount = new Dictionary<(int, int), int>();
            foreach (var t in Triangles)
            {
                triangles.Add(new IndexTriangle(t.V1, t.V3, t.V2));
                triangles.Add(new IndexTriangle(t.V1 + n, t.V2 + n, t.V3 + n));
                foreach (var (a, b) in new[] { (t.V1, t.V2), (t.V2, t.V3), (t.V3, t.V1) })
                {
                    var key = a < b ? (a, b) : (b, a);
                    edgeCount[key] = edgeCount.TryGetValue(key, out var c) ? c + 1 : 1;
                }
            }
            foreach (var t in Triangles)
            {
                foreach (var (a, b) in new[] { (t.V1, t.V2), (t.V2, t.V3), (t.V3, t.V1) })
                {
                    if (edgeCount[a < b ? (a, b) : (b, a)] != 1) continue;
                    triangles.Add(new IndexTriangle(a, b, b + n));
                    triangles.Add(new IndexTriangle(a, b + n, a + n));
                }
            }
            Vertices = vertices;
            Triangles = triangles.ToArray();
            RegenMode = regenType.RegenAndCompile;
        }

        public Solid ConvertToSolid() => ConvertToSolid<Solid>();

        public T ConvertToSolid<T>() where T : Solid, new()
        {
            var solid = new T();
            solid.CopyFrom(this);
            solid.Triangles = Triangles.Select(t => (IndexTriangle)t.Clone()).ToArray();
            solid.SmoothingAngle = SmoothingAngle;
            solid.UpdateBox();
            return solid;
        }

        public override object Clone() => new Mesh(this);
    }

    public enum booleanFailureType
    {
        Success,
        NoIntersection,
        Failure,
    }

    public class Solid : Entity
    {
        public Solid() : base(entityNatureType.Mesh)
        {
            Vertices = new Point3D[0];
        }

        public Solid(Solid another) : base(another)
        {
            Triangles = another.Triangles.Select(t => (IndexTriangle)t.Clone()).ToArray();
            SmoothingAngle = another.SmoothingAngle;
            BoxMin = another.BoxMin;
            BoxMax = another.BoxMax;
            ShaderType = another.ShaderType;
            WireframeColor = another.WireframeColor;
            EdgesColor = another.EdgesColor;
        }

        protected Solid(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public IndexTriangle[] Triangles { get; set; } = new IndexTriangle[0];

        public double SmoothingAngle { get; set; }

        public devDept.Graphics.shaderType ShaderType { get; set; }

        public System.Drawing.Color WireframeColor { get; set; } = System.Drawing.Color.Black;

        public System.Drawing.Color EdgesColor { get; set; } = System.Drawing.Color.Black;

        public override void TransformBy(Transformation transform)
        {
            base.TransformBy(transform);
            UpdateBox();
        }

        /// <summary>Solid booleans are not rebuilt here: returns null (no result), so callers keep a unchanged.</summary>
        public static T[] Difference<T>(T a, T b, double tolerance) where T : Solid => null;

        /// <summary>Solid booleans are not rebuilt here: returns the solids unchanged.</summary>
        public static Solid[] Union(IList<Solid> solids) => solids.ToArray();

        public override object Clone() => new Solid(this);
    }
}
