/*
 * Converts between NetTopologySuite polygons and the editor's ShapeData, where each shape holds
 * one solid outline plus opening polygons. Going to ShapeData, ExtractPolygons flattens the input
 * geometry into polygons, and ConvertPolygon turns each one into outline and opening records with
 * Z set to 0. Going back, the single solid polygon becomes the shell and every opening becomes a
 * hole.
 */
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    public static class NtsGeometryConverter
    {
        public static List<ShapeData> Convert(NetTopologySuite.Geometries.Geometry geometry)
        {
            // Each extracted polygon yields its own ShapeData, so a multipolygon becomes several
            // shapes.
            var polygons = ExtractPolygons(geometry);
            var result = new List<ShapeData>();
            foreach (var item in polygons)
            {
                var polygonsData = ConvertPolygon(item);
                result.Add(ShapeData.Create(polygonsData));
            }

            return result;
        }

        public static Polygon Convert(ShapeData shape)
        {
            if (shape == null) throw new ArgumentNullException(nameof(shape));
            // No polygons, or only openings, fall through to Polygon.Empty; two or more solid
            // polygons throw instead.
            if (shape.Polygons.Any())
            {
                if (!shape.Polygons.All(p => p.IsOpening))
                {
                    if (shape.Polygons.Count(p => !p.IsOpening) > 1)
                        throw new InvalidOperationException("Shape can have only one solid polygon".Localize());

                    // Z values are dropped, because only Points2D is read.
                    var shell = new LinearRing(shape.Polygons.Single(item => !item.IsOpening).Points2D
                        .Select(p => new Coordinate(p.X, p.Y)).ToArray());

                    var holes = shape.Polygons.Where(p => p.IsOpening).Select(p =>
                        new LinearRing(p.Points2D.Select(pt => new Coordinate(pt.X, pt.Y)).ToArray())).ToArray();

                    return new Polygon(shell, holes);
                }
            }

            return Polygon.Empty;
        }

        public static List<PolygonData> ConvertPolygon(Polygon polygon)
        {
            var result = new List<PolygonData>();
            // An empty or invalid ring is skipped, but holes are still checked independently, so
            // the result can contain openings without an outline, which Convert(ShapeData) maps
            // back to Polygon.Empty.
            if (!polygon.ExteriorRing.IsEmpty && polygon.ExteriorRing.IsValid)
            {
                var points3D = polygon.ExteriorRing.Coordinates.Select(item => new Point3D(item.X, item.Y, 0)).ToList();
                result.Add(new PolygonData(points3D, PolygonType.Undefined));
            }

            foreach (var hole in polygon.Holes)
            {
                if (!hole.IsEmpty && hole.IsValid)
                {
                    var holePoints3D = hole.Coordinates.Select(item => new Point3D(item.X, item.Y, 0)).ToList();
                    result.Add(new PolygonData(holePoints3D, PolygonType.Undefined) {IsOpening = true});
                }
            }

            return result;
        }


        public static IList<Polygon> ExtractPolygons(this NetTopologySuite.Geometries.Geometry geometry)
        {
            var result = new List<Polygon>();
            if (geometry.IsEmpty)
                return result;

            // MultiPolygon is a GeometryCollection in NetTopologySuite, so it must be tested first
            // to avoid the area filter below.
            if (geometry is MultiPolygon multiPolygon)
            {
                foreach (var geo in multiPolygon.Geometries)
                {
                    if (geo.IsValid && !geo.IsEmpty)
                        result.AddRange(ExtractPolygons(geo));
                }
            }
            else if (geometry is Polygon solidPolygon)
            {
                result.Add(solidPolygon);
            }
            else if (geometry is GeometryCollection geometryCollection)
            {
                foreach (var geo in geometryCollection.Geometries)
                {
                    // Members with an area of 0.001 or less, such as points and lines, are
                    // dropped, and nested collections are flattened recursively; geometry types
                    // other than these three produce an empty list.
                    if (geo.Area > 0.001 && geo.IsValid && !geo.IsEmpty)
                        result.AddRange(ExtractPolygons(geo));
                }
            }

            return result;
        }
    }
}
