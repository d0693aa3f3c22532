/*
 * Extension and static helpers bridging the editor's shape data and NetTopologySuite geometry.
 * ShapeData becomes an NTS polygon, with the first ring as the shell and the rest as holes. WKT
 * text is parsed or emitted, and a geometry can be written out as SQL text.
 */
using NetTopologySuite.IO;
using MeldaZa.CoreAssets.Geometry.Data;
using System;
using System.Collections.Generic;
using System.Linq;

using GisGeometry = NetTopologySuite.Geometries.Geometry;
using NetTopologySuite.Geometries;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    public static class NtsHelper
    {
        public static string DumpSql(this GisGeometry geometry)
        {
            // The WKT is embedded inside a quoted SQL literal with SRID 4326, e.g. select
            // geometry::STGeomFromText('POINT (1 2)', 4326).
            var geomText = geometry.ToText();
            return $"select geometry::STGeomFromText('{geomText}', 4326)";
        }

        public static bool HasHoles(this GisGeometry geometry)
        {
            return NtsGeometryHelper.HasHoles(geometry);
        }

        /// <summary>
        /// True when the geometry is one non-empty polygon, so the wall forms a single piece.
        /// </summary>
        public static bool IsSolidWall(this GisGeometry geometry)
        {
            return geometry is Polygon && !geometry.IsEmpty;
        }

        public static GisGeometry ReadOpenGis(string wktString)
        {
            return new WKTReader().Read(wktString);
        }

        public static string DumpConcatenatedWkt(IList<ShapeData> shapes)
        {
            if (shapes == null)
            {
                throw new ArgumentNullException("shapes");
            }
            // Each shape's WKT is wrapped in double quotes and joined with comma-space, e.g.
            // "POLYGON ((...))", "POLYGON EMPTY". A shape with no polygons contributes POLYGON
            // EMPTY.
            return string.Join(", ", from s in shapes select "\"" + s.ToGeometry().AsText() + "\"");
        }

        public static GisGeometry ToGeometry(this ShapeData shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException("shape");
            }
            // Zero or negative counts yield the shared empty polygon instead of failing on
            // Polygons[0].
            if (shape.PolygonsCount <= 0)
            {
                return Polygon.Empty;
            }
            LinearRing shell = shape.Polygons[0].ToLinearRing();
            LinearRing[] holes = shape.Polygons.Skip(1).Select((PolygonData p) => p.ToLinearRing()).ToArray();
            return new Polygon(shell, holes);
        }

        public static LinearRing ToLinearRing(this PolygonData polygonData)
        {
            // Z is dropped and only X and Y reach the ring; NTS rejects a ring whose first and
            // last coordinates differ.
            Coordinate[] points = polygonData.Points3D.Select((Infrastructure.Data.Point3D p) => new Coordinate(p.X, p.Y)).ToArray();
            return new LinearRing(points);
        }
    }
}
