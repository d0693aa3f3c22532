/*
 * For each single-polygon solid in a stacking order, produces a TShapeGeometry built from the
 * result of NtsGeometryHelper.Cut on that solid's polygon. The polygons passed to Cut are those of
 * later solids and of openings whose bounding boxes overlap it. GetEffectiveShapeGeometry walks
 * orderedSolids and calls GatherIntersections twice to fill a polygon list and to record
 * overlapping pairs in a ShapesIntersectionContainer. It then calls
 * GetEffectiveShapeGeometryFromTopologySuite and triangulates the resulting shapes. The polygon
 * list is cleared for each solid, but the container keeps its pairs across the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Runtime.Utilities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public sealed class EffectiveGeometryHelper<TShapeGeometry> where TShapeGeometry : ShapeGeometryCore
    {
        private readonly IShapeGeometryFactory<TShapeGeometry> factory;
        private readonly NtsGeometryHelper ntsGeometryHelper;

        public EffectiveGeometryHelper(IShapeGeometryFactory<TShapeGeometry> factory, NtsGeometryHelper ntsGeometryHelper)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            // A null helper is replaced with a new NtsGeometryHelper, while a null factory throws.
            this.ntsGeometryHelper = ntsGeometryHelper ?? new NtsGeometryHelper();
        }

        public List<TShapeGeometry> GetEffectiveShapeGeometry(
            IList<ShapeData> orderedSolids,
            IList<ShapeData> openings,
            IList<ShapeData> shapes,
            CancellationChecker cancellationToken)
        {
            // Only solids that are also in shapes are processed. Lookups use ShapeData's own
            // equality.
            HashSet<ShapeData> shapesHash = shapes.ToHashSet();
            List<TShapeGeometry> geometries = new List<TShapeGeometry>();
            ShapesIntersectionContainer container = new ShapesIntersectionContainer();
            List<PolygonData> otherPolygons = new List<PolygonData>(10);
            for (int i = 0; i < orderedSolids.Count; i++)
            {
                ShapeData shape = orderedSolids[i];
                otherPolygons.Clear();
                // Solids with zero or several polygons are skipped and produce no entry, so the
                // result can be shorter than orderedSolids.
                if (shapesHash.Contains(shape) && shape.PolygonsCount == 1)
                {
                    // Only solids after index i are gathered, so each solid is checked against
                    // later ones and not earlier ones. With solids A, B, C, A gathers from B and
                    // C, B from C, and C from none.
                    GatherIntersections(container, otherPolygons, shape, orderedSolids, i + 1);
                    GatherIntersections(container, otherPolygons, shape, openings, 0);
                    TShapeGeometry geometry = GetEffectiveShapeGeometryFromTopologySuite(shape, otherPolygons, cancellationToken);
                    // The container keeps pairs from earlier iterations, so a later solid is
                    // flagged when an earlier one overlapped it, even though it gathered nothing
                    // from that one. In the A, B, C example, C is flagged if A or B overlapped it.
                    geometry.DidOverlapWithOthers = container.HasIntersections(shape);
                    cancellationToken.ThrowIfCancellationRequested();
                    List<MeshData> effectiveMeshes = TriangulationHelper.TriangulateEyeshot(geometry.EffectiveShapes, out MeshData mesh);
                    geometry.EffectiveShapesMeshes.AddRange(effectiveMeshes);
                    geometry.Mesh = mesh;
                    cancellationToken.ThrowIfCancellationRequested();
                    geometries.Add(geometry);
                }
            }

            return geometries;
        }

        private void GatherIntersections(
            ShapesIntersectionContainer intersections,
            IList<PolygonData> polygons,
            ShapeData shape,
            IList<ShapeData> otherShapes,
            int startIndex)
        {
            // Only the first polygon of shape is tested, which matches the PolygonsCount == 1
            // check in the caller. Every polygon of each other shape is tested.
            PolygonData polygon = shape.Polygons[0];
            for (int j = startIndex; j < otherShapes.Count; j++)
            {
                ShapeData otherShape = otherShapes[j];
                foreach (PolygonData otherPolygon in otherShape.Polygons)
                {
                    // This is a bounding-box test only, so polygons whose boxes overlap are
                    // collected and paired even if the polygons themselves do not meet. A pair
                    // recorded again for another polygon of the same shape changes nothing in the
                    // container.
                    if (otherPolygon.BoundingBoxData.Overlaps(polygon.BoundingBoxData))
                    {
                        polygons.Add(otherPolygon);
                        intersections.Add(shape, otherShape);
                    }
                }
            }
        }

        private TShapeGeometry GetEffectiveShapeGeometryFromTopologySuite(ShapeData shape, List<PolygonData> polygons, CancellationChecker cancellationToken)
        {
            TShapeGeometry geometry = factory.Create(shape);
            PolygonData mainPolygon = shape.Polygons[0];
            NetTopologyResult result = ntsGeometryHelper.Cut(mainPolygon, polygons, cancellationToken);
            // The well-known-binary bytes are built even for an empty result but are only parsed
            // when the geometry is not empty. An empty result gets a default SqlGeometry instead.
            byte[] sqlGeometryBytes = result.Geometry.AsBinary();
            geometry.EffectiveGeometry = result.Geometry;
            // STGeomFromWKB is given SRID 0.
            geometry.EffectiveSqlGeometry = result.Geometry.IsEmpty
                ? new Microsoft.SqlServer.Types.SqlGeometry()
                : Microsoft.SqlServer.Types.SqlGeometry.STGeomFromWKB(new System.Data.SqlTypes.SqlBytes(sqlGeometryBytes), 0);
            geometry.EffectiveShapes.AddRange(result.Shapes);
            return geometry;
        }

    }
}
