using App.UnitDisplay;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;

namespace Wall.Tests
{
    /// <summary>
    /// The minimal project: the default ACI 14 SI model with one 3.0 x 2.4 m plate
    /// under 5 kN/m² out of plane (case A) and a fixed support along its base.
    /// </summary>
    internal static class MinimalProject
    {
        public static WallStorageModel Create()
        {
            var model = WallModelFactory.CreateDefaultModel(DesignCode.ACI14, UnitSystem.SIMetric);

            var plate = new Plate(new[]
            {
                new PolygonGeometry(new[] { new Point(0, 0), new Point(3, 0), new Point(3, 2.4), new Point(0, 2.4) }, false)
            });
            plate.PolygonType = PolygonType.Rectangle;
            plate.RectStartPoint = new Point(0, 0);
            plate.RectWidth = 3.0;
            plate.RectHeight = 2.4;
            plate.Assignments.PlateType = ShapeType.Solid;
            plate.Assignments.PlateId = 1;
            plate.Assignments.PlateLabel = "Plt-200";
            plate.Assignments.UniformAreaLoadAssignments.Add(new UniformAreaLoadAssignment { LoadCase = "A", Wx = 0, Wy = 0, Wz = -5 });
            model.Plates.Add(plate);

            var support = new LinearObject(new Point(0, 0), new Point(3, 0));
            support.Assignments.SupportLabel = "Fixed";
            support.Assignments.Id = 1;
            model.LinearObjects.Add(support);

            model.SolverOptions.IncludeSecondOrderEffects = false;
            model.SolverOptions.CheckConcreteShearStrength = CheckConcreteShearStrength.Disabled;
            return model;
        }
    }
}
