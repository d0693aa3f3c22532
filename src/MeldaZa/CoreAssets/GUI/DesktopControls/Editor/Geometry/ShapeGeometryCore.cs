/*
 * Carries the computed result for one ShapeData: the effective NTS and SQL Server geometries, the
 * shapes and meshes derived from them, and overlap, order and error flags. It also produces text
 * dumps for inspection. The nested factory, exposed as CoreFactory, lets generic code such as
 * EffectiveGeometryHelper create this base type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Geometry.Data;
using SqlGeometry = Microsoft.SqlServer.Types.SqlGeometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public class ShapeGeometryCore
    {
        private sealed class MyFactory : IShapeGeometryFactory<ShapeGeometryCore>
        {
            public ShapeGeometryCore Create(ShapeData shape)
            {
                return new ShapeGeometryCore(shape);
            }
        }

        public List<ShapeData> EffectiveShapes { get; } = new List<ShapeData>();

        public static IShapeGeometryFactory<ShapeGeometryCore> CoreFactory { get; } = new MyFactory();

        /// <summary>
        /// Starts as an empty mesh, so IsTriangulated is false until a non-empty mesh is assigned.
        /// </summary>
        public MeshData Mesh { get; internal set; } = new MeshData();
        public List<MeshData> EffectiveShapesMeshes { get; } = new List<MeshData>();

        public ShapeGeometryCore(ShapeData shape)
        {
            Shape = shape ?? throw new ArgumentNullException(nameof(shape));
        }

        public ShapeData Shape { get; }
        public NetTopologySuite.Geometries.Geometry EffectiveGeometry { get; set; }
        public SqlGeometry EffectiveSqlGeometry { get; set; }
        public NetTopologySuite.Geometries.Geometry AnalyticalGeometry { get; set; }
        public bool GeometryErrorOccurred { get; set; }

        /// <summary>
        /// True when there are no effective shapes, or when EffectiveGeometry is null or empty.
        /// With a null geometry the null-conditional gives null, and null != false is true.
        /// </summary>
        public bool IsEmpty => !EffectiveShapes.Any() || EffectiveGeometry?.IsEmpty != false;
        public bool IsTriangulated => !Mesh.IsEmpty;
        public bool DidOverlapWithOthers { get; set; }
        public int EffectiveOrder { get; set; }

        public string ToWkt() => EffectiveGeometry?.AsText();

        public static string DumpConcatenatedWkt<T>(IList<T> geometries) where T : ShapeGeometryCore
        {
            // Each WKT is wrapped in double quotes, and the results are joined with a comma and a
            // space. A null geometry gives an empty pair of quotes.
            return string.Join(", ", geometries.Select(g => "\"" + g.ToWkt() + "\""));
        }

        public string DumpSql()
        {
            NetTopologySuite.Geometries.Geometry geometry = EffectiveGeometry;
            if (geometry == null)
            {
                return null;
            }

            return NtsHelper.DumpSql(geometry);
        }

        /// <summary>
        /// Builds one closed ring per triangle by repeating its first vertex, because a linear ring
        /// must end where it starts, and returns all rings as multipolygon WKT. A mesh with no
        /// triangles gives an empty multipolygon.
        /// </summary>
        public string DumpMeshSql()
        {
            var polygons = new List<Polygon>();
            foreach (devDept.Geometry.IndexTriangle triangle in Mesh.Triangles)
            {
                var polygon = new Polygon(
                    new LinearRing(new[]
                    {
                        Converter.ConvertNts(Mesh.Vertices[triangle.V1]),
                        Converter.ConvertNts(Mesh.Vertices[triangle.V2]),
                        Converter.ConvertNts(Mesh.Vertices[triangle.V3]),
                        Converter.ConvertNts(Mesh.Vertices[triangle.V1])
                    })
                );
                polygons.Add(polygon);
            }

            return new MultiPolygon(polygons.ToArray()).AsText();
        }
    }
}
