/*
 * Turns a closed outline into an offset "cover" outline and maps points from the original outline
 * onto that cover. GetCover builds a polygon from the coordinates and removes collinear vertices.
 * It then normalizes the polygon, buffers it by the cover distance with mitred joins, and
 * normalizes the result. GetCoverPoint takes the cover geometry together with the cleaned input
 * polygon. It projects a free point onto the nearest cover edge, or moves an input vertex to its
 * matching cover vertex. The convenience overload runs both steps in sequence.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

using Geometry = NetTopologySuite.Geometries.Geometry;

public static class CoverHelper
{
    /// <summary>
    /// The coordinates must form a closed ring, because LinearRing requires that. A positive cover
    /// grows the outline and a negative one shrinks it, as with any NTS buffer; mitre joins keep
    /// the corners sharp instead of rounded. inputGeometry is handed back so callers can pass the
    /// same cleaned polygon to GetCoverPoint.
    /// </summary>
    public static Geometry GetCover(Coordinate[] coordinates, double cover, out Polygon inputGeometry)
    {
        inputGeometry = new Polygon(new LinearRing(coordinates));
        inputGeometry = GeometrySimplifier.RemoveCollinearVertices(inputGeometry);

        // Normalizing both the input and the buffer result puts them in the same canonical ring
        // order, which the index-for-index vertex mapping in GetCoverPoint depends on.
        inputGeometry.Normalize();
        var coverGeometry =
            new BufferOp(inputGeometry, new BufferParameters { JoinStyle = JoinStyle.Mitre, EndCapStyle = EndCapStyle.Square, SimplifyFactor = 0.001 })
                .GetResultGeometry(cover);
        coverGeometry.Normalize();
        return coverGeometry;
    }
    public static Coordinate GetCoverPoint(Coordinate[] coordinates, Coordinate coordinate, double cover)
    {
        var coverGeometry = GetCover(coordinates, cover, out var inputGeometry);
        return GetCoverPoint(coordinate, coverGeometry, inputGeometry);
    }
    public static Coordinate GetCoverPoint(Coordinate coordinate, Geometry coverGeometry, Polygon inputGeometry)
    {
        if (coverGeometry == null || coverGeometry.IsEmpty)
        {
            return null;
        }

        // Only a single Polygon is handled; any other cover type, such as a buffer that splits
        // into a MultiPolygon, falls through to null.
        if (coverGeometry is Polygon)
        {
            // A point that is not exactly one of the input vertices is projected onto every cover
            // segment, and the candidate closest to the point wins.
            if (!inputGeometry.Coordinates.Contains(coordinate))
            {
                var coverCoordinates = new List<Coordinate>();
                var segs = coverGeometry.Coordinates;
                for (var i = 1; i < segs.Length; i++)
                {
                    var vertex1 = segs[i - 1];
                    var vertex2 = segs[i];
                    var closestSegmentPoint = NtsGeometry.CalculateClosestPointOnSegment(vertex1, vertex2, coordinate);
                    if (closestSegmentPoint != null)
                    {
                        coverCoordinates.Add(closestSegmentPoint);
                    }
                }

                return coverCoordinates.Select(p => new { Distance = p.Distance(coordinate), Point = p })
                    .OrderBy(x => x.Distance)
                    .FirstOrDefault()?.Point;
            }
            else
            {
                // When the cover has as many vertices as the input, the vertex at the same index
                // is the offset counterpart of the input vertex. For example, input vertex 2 of a
                // square maps to cover vertex 2. Otherwise the nearest cover vertex is used.
                if (inputGeometry.Coordinates.Length == coverGeometry.Coordinates.Length)
                {
                    var index = Array.FindIndex(inputGeometry.Coordinates, p => p.Equals(coordinate));
                    if (index >= 0)
                    {
                        coordinate = coverGeometry.Coordinates[index];
                        return coordinate;
                    }
                }

                return coverGeometry.Coordinates.Select(item => new { Distance = item.Distance(coordinate), Point = item })
                    .OrderBy(item => item.Distance)
                    .FirstOrDefault()?.Point;
            }
        }

        return null;
    }
}
