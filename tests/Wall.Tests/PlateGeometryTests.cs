using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Xunit;

namespace Wall.Tests
{
    public class PlateGeometryTests
    {
        /// <summary>
        /// A plate as the plate tools store it: a closed outline (the first point repeated).
        /// </summary>
        private static Plate Rectangle(double x0, double y0, double x1, double y1, ShapeType type)
        {
            var plate = new Plate(new[]
            {
                new PolygonGeometry(new[] { new Point(x0, y0), new Point(x1, y0), new Point(x1, y1), new Point(x0, y1), new Point(x0, y0) }, type == ShapeType.Opening)
            });
            plate.PolygonType = PolygonType.Rectangle;
            plate.Assignments.PlateType = type;
            return plate;
        }

        /// <summary>
        /// Merge plates as MergeSlabsTool runs it: the selected plates go to ShapesMergeHelper
        /// through GeometryConverter, and the merged outline comes back as one plate.
        /// </summary>
        [Fact]
        public void OverlappingPlatesMergeIntoOnePlate()
        {
            var solids = new List<Plate> { Rectangle(0, 0, 2, 2, ShapeType.Solid), Rectangle(1, 0, 3, 2, ShapeType.Solid) };

            var merger = new ShapesMergeHelper(solids.Select(GeometryConverter.ToPolygonGeometry).ToList(), new List<NetTopologySuite.Geometries.Geometry>());

            Assert.True(merger.TryMerge(out var result));
            Assert.True(result.MergeSuccessful);
            var plates = result.Polygons.SelectMany(GeometryConverter.ToPlates).ToList();
            var plate = Assert.Single(plates);
            Assert.True(plate.IsSolid());
            Assert.Equal(6.0, GeometryConverter.ToPolygonGeometry(plate).Area, 6);
        }

        [Fact]
        public void PlatesThatDoNotTouchAreNotMerged()
        {
            var solids = new List<Plate> { Rectangle(0, 0, 1, 1, ShapeType.Solid), Rectangle(5, 0, 6, 1, ShapeType.Solid) };

            var merger = new ShapesMergeHelper(solids.Select(GeometryConverter.ToPolygonGeometry).ToList(), new List<NetTopologySuite.Geometries.Geometry>());

            Assert.False(merger.TryMerge(out var result));
            Assert.Empty(result.Polygons);
        }

        /// <summary>
        /// Split plates as SplitSlabsTool runs it: a line across the plate gives two pieces.
        /// </summary>
        [Fact]
        public void LineAcrossPlateSplitsItInTwo()
        {
            var shape = new ShapeData(new PolygonData(new[] { new Point3D(0, 0, 0), new Point3D(3, 0, 0), new Point3D(3, 2, 0), new Point3D(0, 2, 0) }));

            var result = new NtsGeometryHelper().Split(shape, new Point(1, -1), new Point(1, 3));

            Assert.Equal(2, result.Shapes.Count);
            Assert.Equal(new[] { 2.0, 4.0 }, result.Shapes.Select(s => s.ToGeometry().Area).OrderBy(a => a).Select(a => System.Math.Round(a, 6)));
        }

        /// <summary>
        /// Cut a polygon out of a plate as the legacy import does when it merges similar plates
        /// (SimilarPlatesMerger through BooleanOperationsHelper.AddPolygonToShape): the rest of
        /// the plate stays, with its corners where they were.
        /// </summary>
        [Fact]
        public void CuttingAPolygonOutOfAPlateKeepsTheRest()
        {
            var shape = ShapeData.FromPolygons(new[] { new PolygonData(new[] { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 5, 0), new Point3D(0, 5, 0) }) });
            var cut = new PolygonData(new[] { new Point3D(0, 0, 0), new Point3D(2.01, 0, 0), new Point3D(2.01, 5, 0), new Point3D(0, 5, 0) });

            Assert.True(MeldaZa.CoreAssets.Geometry.Helpers.BooleanOperationsHelper.AddPolygonToShape(shape, cut));

            var rest = Assert.Single(shape.Polygons);
            Assert.Equal(2.01, rest.BoundingBoxData.MinX, 9);
            Assert.Equal(10.0, rest.BoundingBoxData.MaxX, 9);
            Assert.Equal(39.95, rest.SqlGeometry.STArea().Value, 6);
        }

        /// <summary>
        /// A ray straight down the Z axis onto a corner of a triangle hits it, 5 along the ray.
        /// </summary>
        [Fact]
        public void RayAlongZThroughATriangleCornerHitsAtItsDistance()
        {
            Assert.True(GeometryCalculations.RayGeometry.RayIntersectsTriangle(new Point3D(0, 0, 5), new Vector3D2(0, 0, -1),
                new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(0, 1, 0), out double distance));
            Assert.Equal(5.0, distance, 9);
        }

        /// <summary>
        /// The caption of the diagrams names the label category shown on plates; cracking
        /// coefficients is one of the plate label choices.
        /// </summary>
        [Fact]
        public void CrackingCoefficientLabelCategoryHasATitle()
        {
            Assert.Equal("Cracking coeff", CustomEntities.CategoryLabelHelper.GetCategoryTitle(Palettes.TextCategory.CrackingCoefficient));
        }
    }
}
