/*
 * Removes vertices that add almost no area between their neighbours from line strings, polygons
 * and multipolygons. A vertex counts as collinear when the exact orientation test reports zero or
 * when the triangle it forms with its neighbours has an absolute area at or below a threshold.
 * Every shape is reduced to coordinate lists, cleaned by RemoveCollinearPoints, and rebuilt with
 * the source geometry's factory. Closed rings get a second pass so that the vertex at the start
 * and end point can also be tested. Polygons apply this to the shell and to each hole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

using Geometry = NetTopologySuite.Geometries.Geometry;

public static class GeometrySimplifier
{
    /// <summary>
    /// The default threshold is measured in squared coordinate units, so its effect depends on the
    /// scale of the data.
    /// </summary>
    private const double DefaultAreaThreshold = 0.001;

    /// <summary>
    /// Returns the signed triangle area, which is half the cross product of the two edges taken
    /// from point3. For (0,0),(1,0),(0,1) this gives ((0)(-1) - (-1)(1)) / 2 = 0.5, which is
    /// positive for counterclockwise order.
    /// </summary>
    public static double Area(Coordinate point1, Coordinate point2, Coordinate point3)
    {
        var plus = (point1.X - point3.X) * (point2.Y - point3.Y);
        var minus = (point1.Y - point3.Y) * (point2.X - point3.X);
        return (plus - minus) / 2;
    }

    /// <summary>
    /// The exact OrientationIndex test still catches truly collinear points when the threshold is
    /// 0, where a floating-point area might come out slightly non-zero.
    /// </summary>
    public static bool IsCollinear(Coordinate point1, Coordinate point2, Coordinate point3, double areaThreshold)
    {
        return CGAlgorithmsDD.OrientationIndex(point1, point2, point3) == 0
               || Math.Abs(Area(point1, point2, point3)) <= areaThreshold;
    }

    /// <summary>
    /// The first and last coordinates always survive a single pass. For rings with more than three
    /// retained points, the closing duplicate is dropped, the list is reordered with Rotate(2), and
    /// the ring is closed again with the new first point. Then a second pass runs, so the old seam
    /// vertex can be removed.
    /// </summary>
    public static LineString RemoveCollinearVertices(LineString lineString, double areaThreshold = DefaultAreaThreshold)
    {
        if (lineString == null) throw new ArgumentNullException(nameof(lineString));

        var inputCoordinates = lineString.Coordinates;
        var initialLength = inputCoordinates.Length;

        RemoveCollinearPoints(inputCoordinates, out var retainCoordinates, areaThreshold);

        if (retainCoordinates.Count > 3)
        {
            var isLoop = false;
            if (retainCoordinates.First().Equals(retainCoordinates.Last()))
            {
                isLoop = true;
                retainCoordinates.RemoveAt(retainCoordinates.Count - 1);
            }

            retainCoordinates = retainCoordinates.Rotate(2);

            if (isLoop)
            {
                retainCoordinates.Add(retainCoordinates.First());
            }

            RemoveCollinearPoints(retainCoordinates, out retainCoordinates, areaThreshold);
        }

        // If the point count is unchanged, the original instance is returned. Only the count is
        // compared, not the contents.
        if (initialLength == retainCoordinates.Count)
        {
            return lineString;
        }

        return lineString.Factory.CreateLineString(retainCoordinates.ToArray());
    }
    /// <summary>
    /// Returns null if the shell simplifies to nothing, and Polygon.Empty if it keeps fewer than 4
    /// coordinates. Holes that vanish are dropped.
    /// </summary>
    public static Polygon RemoveCollinearVertices(Polygon polygon, double areaThreshold = DefaultAreaThreshold)
    {
        if (polygon == null) throw new ArgumentNullException(nameof(polygon));

        var factory = polygon.Factory;
        var shell = RemoveCollinearVertices(polygon.ExteriorRing, areaThreshold);
        if (shell == null || shell.IsEmpty)
        {
            return null;
        }

        // Holes are cleaned like the shell; any left with fewer than four points cannot form a
        // ring and are discarded.
        IList<LineString> holes = new List<LineString>();
        for (int i = 0, h = polygon.NumInteriorRings; i < h; i++)
        {
            LineString hole = polygon.InteriorRings[i];
            hole = RemoveCollinearVertices(hole, areaThreshold);
            if (hole != null && hole.NumPoints >= 4)
            {
                holes.Add(hole);
            }
        }

        if (shell.Coordinates.Length < 4)
        {
            return Polygon.Empty;
        }
        return factory.CreatePolygon(new LinearRing(shell.Coordinates), holes.Select(h => new LinearRing(h.Coordinates)).ToArray());
    }

    /// <summary>
    /// Dispatches on the concrete type. Each polygon of a multipolygon is cleaned on its own and
    /// reassembled; any other geometry type throws.
    /// </summary>
    public static Geometry RemoveCollinearVertices(Geometry geometry, double areaThreshold = DefaultAreaThreshold)
    {
        if (geometry == null) throw new ArgumentNullException(nameof(geometry));

        if (geometry is LineString lineString)
        {
            return RemoveCollinearVertices(lineString, areaThreshold);
        }

        if (geometry is Polygon polygon)
        {
            return RemoveCollinearVertices(polygon, areaThreshold);
        }

        if (geometry is MultiPolygon multiPolygon)
        {
            var array = new Polygon[multiPolygon.NumGeometries];
            for (var i = 0; i < multiPolygon.NumGeometries; i++)
            {
                var singlePolygon = (Polygon)multiPolygon.Geometries[i];
                singlePolygon = RemoveCollinearVertices(singlePolygon, areaThreshold);
                array[i] = singlePolygon;
            }
            return multiPolygon.Factory.CreateMultiPolygon(array);
        }

        throw new ArgumentException("This method can work on LineString, Polygon and Multipolygon: " + geometry.GetType());
    }

    /// <summary>
    /// Simplifies only when minPoints is positive and the geometry has at least that many points;
    /// otherwise the input is returned untouched. For example, minPoints 0 never simplifies, and
    /// minPoints 10 skips a 6-point ring.
    /// </summary>
    public static Geometry RemoveCollinearVertices(Geometry geometry, int minPoints, double areaThreshold = DefaultAreaThreshold)
    {
        if (geometry == null) throw new ArgumentNullException(nameof(geometry));

        if (minPoints > 0 && geometry.NumPoints >= minPoints)
        {
            if (geometry is LineString lineString)
            {
                return RemoveCollinearVertices(lineString, areaThreshold);
            }

            if (geometry is Polygon polygon)
            {
                return RemoveCollinearVertices(polygon, areaThreshold);
            }

            if (geometry is MultiPolygon multiPolygon)
            {
                var array = new Polygon[multiPolygon.NumGeometries];
                for (var i = 0; i < multiPolygon.NumGeometries; i++)
                {
                    var singlePolygon = (Polygon)multiPolygon.Geometries[i];
                    singlePolygon = RemoveCollinearVertices(singlePolygon, areaThreshold);
                    array[i] = singlePolygon;
                }
                return multiPolygon.Factory.CreateMultiPolygon(array);
            }

            throw new ArgumentException("This method can work on LineString, Polygon and Multipolygon: " + geometry.GetType());
        }

        return geometry;
    }

    /// <summary>
    /// Needs at least one coordinate. point1 is always the last retained point, so long runs of
    /// collinear points are measured against the same anchor. For (0,0),(1,0),(2,0),(2,2), the
    /// triple (0,0),(1,0),(2,0) has area 0, so (1,0) is dropped. The next triple (0,0),(2,0),(2,2)
    /// has area 2, so (2,0) is kept.
    /// </summary>
    private static void RemoveCollinearPoints(IList<Coordinate> coordinates, out IList<Coordinate> retain, double areaThreshold)
    {
        var initialLength = coordinates.Count;

        retain = new List<Coordinate>();
        retain.Add(coordinates[0]);

        var index1 = 0;
        var index2 = 1;
        var index3 = 2;

        var point1 = coordinates[0];
        for (; index3 < initialLength; ++index3)
        {
            var point2 = coordinates[index2];
            var point3 = coordinates[index3];
            if (!IsCollinear(point1, point2, point3, areaThreshold))
            {
                retain.Add(point2);
                index1 = index2;
                point1 = coordinates[index1];
            }

            ++index2;
        }

        // The last input coordinate is always kept, which preserves the closing point of a ring.
        retain.Add(coordinates[initialLength - 1]);
    }
}
