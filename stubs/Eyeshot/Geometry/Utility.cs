// Stand-in for devDept Eyeshot: devDept.Geometry.Utility (polygon triangulation on NetTopologySuite)
// and UtilityEx.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Geometry.Entities;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Polygon;

namespace devDept.Geometry
{
    public static class Utility
    {
        private static readonly GeometryFactory Factory = new GeometryFactory();

        /// <summary>
        /// Triangulates the polygon outer with the given holes (constrained Delaunay). Extra points and
        /// segments are not supported and must be empty. Returns null when the polygon cannot be
        /// triangulated.
        /// </summary>
        public static GMesh Triangulate(IList<Point3D> outer, IList<IList<Point3D>> holes, IList<Point3D> points, IList<Segment3D> segments)
        {
            // Inner points and segments throw here; Eyeshot's triangulation takes them as extra
            // vertices and constrained edges.
            if ((points != null && points.Count > 0) || (segments != null && segments.Count > 0))
                throw new NotSupportedException("Triangulation with inner points or segments is not supported.");
            var rings = new List<IList<Point3D>> { outer };
            if (holes != null) rings.AddRange(holes);
            if (!TriangulateRings(rings.Select(r => (IList<Point2D>)r.Select(p => (Point2D)p).ToList()).ToList(), out var verticesIndex, out var triangles))
                return null;
            // Z of a vertex is taken from the input point it came from.
            var zByXy = new Dictionary<(double, double), double>();
            foreach (var ring in rings)
                foreach (var p in ring)
                    if (!zByXy.ContainsKey((p.X, p.Y))) zByXy[(p.X, p.Y)] = p.Z;
            var vertices = verticesIndex.Select(p => new Point3D(p.X, p.Y, zByXy.TryGetValue((p.X, p.Y), out var z) ? z : 0)).ToArray();
            return new GMesh(vertices, triangles);
        }

        /// <summary>
        /// Triangulates the polygon outer with the given holes (constrained Delaunay); the triangles are
        /// counter-clockwise. Returns false when the polygon cannot be triangulated.
        /// </summary>
        public static bool Triangulate(IList<Point2D> outer, IList<IList<Point2D>> holes, bool removeDuplicates, out Point2D[] vertices, out IndexTriangle[] triangles)
        {
            var rings = new List<IList<Point2D>> { outer };
            if (holes != null) rings.AddRange(holes);
            return TriangulateRings(rings, out vertices, out triangles);
        }

        private static bool TriangulateRings(IList<IList<Point2D>> rings, out Point2D[] vertices, out IndexTriangle[] triangles)
        {
            vertices = null;
            triangles = null;
            try
            {
                var linearRings = new List<LinearRing>();
                foreach (var ring in rings)
                {
                    var coords = new List<Coordinate>();
                    foreach (var p in ring)
                    {
                        var c = new Coordinate(p.X, p.Y);
                        if (coords.Count == 0 || !coords[coords.Count - 1].Equals2D(c)) coords.Add(c);
                    }
                    if (coords.Count > 1 && coords[0].Equals2D(coords[coords.Count - 1])) coords.RemoveAt(coords.Count - 1);
                    if (coords.Count < 3)
                    {
                        if (linearRings.Count == 0) return false;
                        continue;
                    }
                    coords.Add(coords[0].Copy());
                    linearRings.Add(Factory.CreateLinearRing(coords.ToArray()));
                }
                var polygon = Factory.CreatePolygon(linearRings[0], linearRings.Skip(1).ToArray());
                var result = ConstrainedDelaunayTriangulator.Triangulate(polygon);

                var index = new Dictionary<(double, double), int>();
                var verts = new List<Point2D>();
                var tris = new List<IndexTriangle>();
                int IndexOf(Coordinate c)
                {
                    if (!index.TryGetValue((c.X, c.Y), out var i))
                    {
                        i = verts.Count;
                        index[(c.X, c.Y)] = i;
                        verts.Add(new Point2D(c.X, c.Y));
                    }
                    return i;
                }
                for (int g = 0; g < result.NumGeometries; g++)
                {
                    var tri = result.GetGeometryN(g).Coordinates;
                    if (tri.Length < 3) continue;
                    var a = tri[0];
                    var b = tri[1];
                    var c = tri[2];
                    double cross = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
                    if (cross < 0) (b, c) = (c, b);
                    tris.Add(new IndexTriangle(IndexOf(a), IndexOf(b), IndexOf(c)));
                }
                if (tris.Count == 0) return false;
                vertices = verts.ToArray();
                triangles = tris.ToArray();
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException || ex is TopologyException)
            {
                return false;
            }
        }
    }

    public static class UtilityEx
    {
        /// <summary>Display scaling of the screen; no display scaling here.</summary>
        public static SizeF GetScalingLevel() => new SizeF(1f, 1f);
    }
}
