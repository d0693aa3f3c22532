/*
 * Runs a storage model through AnalyticalModelFactory.Create, which meshes its plates into grid
 * lines, joints and elements, and checks what comes out. Each test starts from a fresh
 * MinimalProject.Create model, changes its plates, and then checks counts, coordinates, areas or
 * element centres. The first test also passes the analytical model, with the same storage model,
 * to SolverInputBuilder.BuildModel and checks the engine model it builds. No state is shared
 * between tests.
 */
using System.Linq;
using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using MeshGeneration;
using Runtime.Utilities;
using Xunit;

namespace Wall.Tests
{
    public class MeshTests
    {

        [Fact]
        public void MinimalProjectMeshesIntoTheEngineModelOfEngineMd()
        {
            var model = MinimalProject.Create();

            var analytical = AnalyticalModelFactory.Create(model, TokenCancellationSignal.None, null);

            // The 3.0 by 2.4 m plate is cut every 0.6 m: 3.0 / 0.6 = 5 spans give 6 lines in X and
            // 2.4 / 0.6 = 4 spans give 5 in Y; rounding to 6 places absorbs floating-point error.
            Assert.Equal(new[] { 0, 0.6, 1.2, 1.8, 2.4, 3.0 }, analytical.Lines.LinesX.Select(x => System.Math.Round(x, 6)));
            Assert.Equal(new[] { 0, 0.6, 1.2, 1.8, 2.4 }, analytical.Lines.LinesY.Select(y => System.Math.Round(y, 6)));
            // 5 by 4 spans give 20 elements, and 6 by 5 lines give 30 joints.
            Assert.Equal(20, analytical.NumberOfElements);
            Assert.Equal(30, analytical.Joints.Count);

            var engineModel = new SolverInputBuilder(TokenCancellationSignal.None).BuildModel(model, analytical);

            Assert.Equal(20, engineModel.AreaElements.Count);
            Assert.Equal(30, engineModel.Nodes.Count);
            // The rows are the 5 Y grid lines, held as floats.
            Assert.Equal(new[] { 0f, 0.6f, 1.2f, 1.8f, 2.4f }, engineModel.Rows);
            // The fixed support along the base restrains each of the 6 joints on y = 0.
            Assert.Equal(6, engineModel.RestrainedNodeAssignments.Count);
            // Each of the 20 elements carries the plate's single uniform load of case A.
            Assert.Equal(20, engineModel.AreaLoadAssignments.Count);
        }

        [Fact]
        public void OpeningLeavesNoElementsInsideIt()
        {
            var model = MinimalProject.Create();
            // The opening's corners lie on multiples of 0.6 m, the mesh spacing the first test
            // shows for this plate.
            var opening = new Plate(new[]
            {
                new PolygonGeometry(new[] { new Point(1.2, 0.6), new Point(1.8, 0.6), new Point(1.8, 1.8), new Point(1.2, 1.8) }, false)
            });
            opening.PolygonType = PolygonType.Rectangle;
            opening.RectStartPoint = new Point(1.2, 0.6);
            opening.RectWidth = 0.6;
            opening.RectHeight = 1.2;
            opening.Assignments.PlateType = ShapeType.Opening;
            opening.Assignments.PlateId = 2;
            opening.Assignments.Order = 1;
            model.Plates.Add(opening);

            var analytical = AnalyticalModelFactory.Create(model, TokenCancellationSignal.None, null);

            // The elements cover the plate less the opening: 3.0 x 2.4 - 0.6 x 1.2 = 6.48 m².
            var elements = analytical.GetSortedElements();
            Assert.Equal(elements.Count, analytical.NumberOfElements);
            Assert.Equal(6.48, elements.Sum(e => e.Area), 6);
            // No element centre may lie strictly inside the opening's rectangle.
            Assert.DoesNotContain(elements, e => e.Center.X > 1.2 && e.Center.X < 1.8 && e.Center.Y > 0.6 && e.Center.Y < 1.8);
            // The remaining elements all belong to the solid plate, not to the opening.
            Assert.All(elements, e => Assert.Equal("Plt-200", e.ModelShape.Assignments.PlateLabel));
        }

        [Fact]
        public void CircularPlateMeshesFromItsCentreAndRadius()
        {
            var model = MinimalProject.Create();
            // Clearing plates and linear objects removes the rectangle and its base support, so
            // the circle becomes the only plate.
            model.Plates.Clear();
            model.LinearObjects.Clear();
            // The stored outline is only a placeholder: the mesh takes the circle from its centre
            // and radius, with SolverOptions.NumberOfSegmentsInCircle segments.
            var circle = new Plate(new[]
            {
                new PolygonGeometry(new[] { new Point(1, 0), new Point(2, 1), new Point(1, 2), new Point(0, 1) }, false)
            });
            circle.PolygonType = PolygonType.Circle;
            circle.CircleCenter = new Point(1, 1);
            circle.CircleRadius = 1;
            circle.Assignments.PlateType = ShapeType.Solid;
            circle.Assignments.PlateId = 1;
            circle.Assignments.PlateLabel = "Plt-200";
            model.Plates.Add(circle);

            var analytical = AnalyticalModelFactory.Create(model, TokenCancellationSignal.None, null);

            var elements = analytical.GetSortedElements();
            Assert.NotEmpty(elements);
            // A radius of 1 gives an area of pi; the 10% band allows for the faceted outline.
            Assert.InRange(elements.Sum(e => e.Area), 0.9 * System.Math.PI, 1.1 * System.Math.PI);
            // Each element centre must lie less than the radius from the centre (1, 1).
            Assert.All(elements, e => Assert.True(System.Math.Sqrt((e.Center.X - 1) * (e.Center.X - 1) + (e.Center.Y - 1) * (e.Center.Y - 1)) < 1));
        }
    }
}
