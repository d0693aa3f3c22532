/*
 * Pairs a shape with a sequence of intersection polygons. Both arguments go through
 * Guard.RequireNotNull before either is stored, and neither can be replaced afterwards.
 */
using System.Collections.Generic;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    public sealed class ShapesIntersectionResult
    {
        public ShapesIntersectionResult(
            ShapeData shapeGeometryData,
            IEnumerable<PolygonData> intersections)
        {
            Guard.RequireNotNull(
                shapeGeometryData,
                "ShapeGeometryData",
                Component.Geometry,
                "{D93D2F7A-AA44-422E-A8BE-3686D24AAE69}");

            Guard.RequireNotNull(intersections, "intersections", Component.Geometry, "{51E6A5C0-8748-4AE1-86ED-D94A1A7F3915}");

            this.ShapeGeometryData = shapeGeometryData;
            // The sequence is stored as given, without being copied or enumerated, so a lazy query
            // runs again each time a caller enumerates Intersections.
            this.Intersections = intersections;
        }

        public ShapeData ShapeGeometryData { get; private set; }

        public IEnumerable<PolygonData> Intersections { get; private set; }
    }
}
