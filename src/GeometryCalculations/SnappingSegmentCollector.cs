/*
 * Flattens shapes into snapping segments for the grid intersection search. AddShapeSegments
 * appends one SnappingSegmentData for each segment of each polygon, tagged with
 * SnapDataOrigin.Shape and with references back to the shape, polygon and segment.
 * AddAllShapeSegments repeats this for every shape. Both append to the caller's list without
 * clearing it, so repeated calls accumulate entries, ordered by shape, then polygon, then segment.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

using System.Collections.Generic;

namespace GeometryCalculations
{
    internal static class SnappingSegmentCollector
    {
        public static void AddShapeSegments(System.Collections.Generic.IList<MeldaZa.CoreAssets.Geometry.Helpers.SnappingSegmentData> sink, MeldaZa.CoreAssets.Geometry.Data.ShapeData shape)
        {
            CoreUtilities.Guard.RequireNotNull(
                sink,
                "sink",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{95C486AC-FFD4-4A48-9A73-8025295F7084}");
            CoreUtilities.Guard.RequireNotNull(
                shape,
                "shape",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{A445C66A-E79A-4198-B8A0-EA8697C6F0B6}");
            foreach (var polygon in shape.Polygons)
            {
                // For segments added here, SourceObject and SourceShape both refer to the same
                // shape.
                foreach (var segment in polygon.Segments)
                    sink.Add(new SnappingSegmentData(segment, SnapDataOrigin.Shape)
                    {
                        SourceObject = shape,
                        SourcePolygon = polygon,
                        SourceShape = shape,
                        SourceSegment = segment
                    });
            }
        }

        public static void AddAllShapeSegments(
            System.Collections.Generic.IList<MeldaZa.CoreAssets.Geometry.Helpers.SnappingSegmentData> sink,
            System.Collections.Generic.IEnumerable<MeldaZa.CoreAssets.Geometry.Data.ShapeData> shapes)
        {
            CoreUtilities.Guard.RequireNotNull(
                sink,
                "sink",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{E189E9FF-9390-43AF-8441-74858F2B2595}");
            CoreUtilities.Guard.RequireNotNull(
                shapes,
                "shapes",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{032636CD-BA17-4ED2-ADFE-0325EC6681DF}");

            // Each element goes through AddShapeSegments, which applies its own null check to the
            // shape.
            foreach (var source in shapes)
                AddShapeSegments(sink, source);
        }
    }
}
