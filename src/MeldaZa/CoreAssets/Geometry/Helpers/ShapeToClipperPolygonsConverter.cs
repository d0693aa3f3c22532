/*
 * Converts in both directions between the geometry model's shapes and polygons and Clipper's
 * integer-point paths. The outgoing direction wraps each polygon's IntPoints in a ClipperPath and
 * gathers the paths into a ClipperPathCollection. The incoming direction turns Clipper's nested
 * IntPoint lists back into PolygonData.
 */
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using CoreUtilities;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    internal static class ShapeToClipperPolygonsConverter
    {
        internal static ClipperPathCollection ToClipperPolygons(ShapeData shape)
        {
            Guard.RequireNotNull(shape, nameof(shape), Component.Geometry, "{96D6ECB3-D2BC-4CF1-B5A6-9C8B1A8BF57C}");
            // Produces one path per polygon, in the shape's polygon order.
            return new ClipperPathCollection(shape.Polygons.Select(ToClipperPolygon));
        }

        internal static ClipperPathCollection ToClipperPolygons(IEnumerable<PolygonData> shapePolygons)
        {
            Guard.RequireNotNull(shapePolygons, nameof(shapePolygons), Component.Geometry, "{9B53F9CF-76AD-4358-8D29-3365A1822F88}");
            return new ClipperPathCollection(shapePolygons.Select(ToClipperPolygon));
        }

        internal static ClipperPath ToClipperPolygon(PolygonData polygonGeometryData)
        {
            Guard.RequireNotNull(polygonGeometryData, nameof(polygonGeometryData), Component.Geometry, "{B87CF106-624E-4A7A-BA01-31311ABF0915}");
            return new ClipperPath(polygonGeometryData.IntPoints);
        }

        internal static IList<PolygonData> ToPolygonData(List<List<IntPoint>> clipperPolygons)
        {
            Guard.RequireNotNull(clipperPolygons, nameof(clipperPolygons), Component.Geometry, "{83EDCB1A-4511-4BC5-AB57-CEC994E0C6D6}");
            return clipperPolygons
                .Where(a => a.Count > 2)
                .Select(IntPointsToPolygonData)
                .ToList();
        }

        internal static PolygonData IntPointsToPolygonData(List<IntPoint> intPoints)
        {
            Guard.RequireNotNull(intPoints, nameof(intPoints), Component.Geometry, "{B5602C1A-C671-4A74-B573-137A8D8D1AB6}");
            // The cast selects the IEnumerable overload of FromClipperPoints. The result gets
            // PolygonType.Undefined because Clipper paths carry no polygon type.
            return new PolygonData(PointsConverter.FromClipperPoints((IEnumerable<IntPoint>)intPoints), PolygonType.Undefined);
        }
    }
}
