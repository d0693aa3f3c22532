/*
 * Converts wall plates to NetTopologySuite polygons and back, so that plate outlines can pass
 * through NTS geometry operations and come back as plates. Going out, a plate's first polygon
 * becomes the polygon's shell, and its PlateId is carried in UserData. Coming back, ToPlates
 * splits the result into solid plates and opening plates. It restores the id only when the result
 * is a single solid piece.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using PolygonData = MeldaZa.CoreAssets.Geometry.Data.PolygonData;

namespace MeldaZa.CoreAssets.AppManager.Wall.Helpers
{
    public static class GeometryConverter
    {
        /// <summary>
        /// Every ring and polygon built here uses this one shared factory.
        /// </summary>
        private static readonly GeometryFactory Factory = NtsGeometryHelper.CreateFactory();

        public static List<NetTopologySuite.Geometries.Geometry> ToGeometries(IList<Plate> plates)
        {
            return plates.Select(plate => ToPolygonGeometry(plate)).ToList();
        }

        public static NetTopologySuite.Geometries.Geometry ToPolygonGeometry(Plate plate)
        {
            // Only the first entry of plate.Polygons is used, as an outer shell with no holes. Any
            // further polygons on the plate are not carried into the geometry.
            var polygon = new Polygon(
                new LinearRing(new NetTopologySuite.Geometries.Implementation.CoordinateArraySequence(
                        plate.Polygons.First().Points
                            .Select(it => new Coordinate(it.X, it.Y))
                            .ToArray()),
                    Factory),
                Factory)
            {
                // ToPlates reads this int back from UserData so the plate keeps its id across a
                // round trip.
                UserData = plate.Assignments.PlateId
            };
            return polygon;
        }

        public static IList<Plate> ToPlates(NetTopologySuite.Geometries.Geometry geometry)
        {
            var shapes = new List<ShapeData>();
            var polygons = NtsGeometryConverter.ExtractPolygons(geometry);

            // A lone polygon is kept whatever its area, so a single result is never filtered away.
            // When there are several, pieces with area at or below MinArea are dropped.
            if (polygons.Count == 1)
            {
                shapes.Add(ToShape(polygons[0]));
            }
            else
            {
                shapes.AddRange(polygons.Where(it => it.Area > WallGeometryHelper.MinArea).Select(ToShape));
            }

            var plates = new List<Plate>();
            // ToShape returns null when conversion yields no polygons.
            shapes.RemoveAll(it => it == null);
            var filledPolygons = shapes.SelectMany(it => it.Polygons.Where(pp => !pp.IsOpening)).ToList();
            var openingPolygons = shapes.SelectMany(it => it.Polygons.Where(pp => pp.IsOpening)).ToList();

            // Solid plates are added before opening plates, so plates[0] below is a solid one.
            plates.AddRange(filledPolygons.Select(it => ConvertPlateToPolygon(it, false)));
            plates.AddRange(openingPolygons.Select(it => ConvertPlateToPolygon(it, true)));

            // The id goes back only when the geometry maps to exactly one solid plate and no
            // openings. After a split, or when openings are present, no plate receives it.
            if (filledPolygons.Count == 1 && openingPolygons.Count == 0)
            {
                if (geometry.UserData is int id)
                {
                    plates[0].Assignments.PlateId = id;
                }
            }

            return plates;
        }

        private static Plate ConvertPlateToPolygon(PolygonData polygon, bool opening)
        {
            // Assignments and Polygons are nested initializers. They set a property on, or add to,
            // the instances the new Plate already holds rather than replacing them.
            var plate = new Plate()
            {
                PolygonType = PolygonType.Polygon,
                Assignments = { PlateType = opening ? ShapeType.Opening : ShapeType.Solid },
                Polygons =
                {
                    new PolygonGeometry(polygon.Points2D, opening)
                },
            };

            return plate;
        }

        private static ShapeData ToShape(Polygon p)
        {
            var polygons = NtsGeometryConverter.ConvertPolygon(p);

            if (!polygons.Any())
            {
                return null;
            }

            return ShapeData.Create(polygons);
        }
    }
}
