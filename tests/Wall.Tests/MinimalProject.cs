using App.UnitDisplay;
using FeaAnalysis;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using Xunit;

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

        /// <summary>
        /// The engine model of the minimal project, fed to the solver as AnalysisModelBuilder does,
        /// in the metric reference units (m, mm, MPa, kg/m3, kN): 30 nodes on 6 x 5 grid lines
        /// 0.6 m apart, numbered row by row from the base, 20 plates t = 200 mm (C25,
        /// E = 25 278.73 MPa, nu = 0.2, curtain 95.25 mm and 104.75 mm from the face), the six base
        /// nodes fixed when supported, Pz = -5 kN/m2 in case A without self weight, S1 = 1.0 A and
        /// U1 = 1.4 A. With a stiffener: a 300 x 300 mm column along the free edge x = 3.0 m, in
        /// four members from the base node 6 to the top node 30.
        /// </summary>
        public static AnalysisSolver CreateEngineModel(bool supported = true, bool withStiffener = false)
        {
            const int nodesPerRow = 6;
            const short service = 1, ultimate = 2;
            var solver = new AnalysisSolver();
            solver.clearAnalysisModel();
            Assert.Equal(0, solver.setEngineUnits(1));
            Assert.Equal(0, solver.setModelOptions(0, 0, 0, 7));
            Assert.Equal(0, solver.setNumberOfGridRows(5));
            for (int j = 0; j < 5; j++)
            {
                Assert.Equal(0, solver.setCoordinatesOfGridRow(j + 1, 0.6f * j));
            }
            Assert.Equal(0, solver.setNumberOfNodes(30));
            for (int j = 0; j < 5; j++)
            {
                for (int i = 0; i < nodesPerRow; i++)
                {
                    Assert.Equal(0, solver.setCoordinatesOfStructureNode(j * nodesPerRow + i + 1, 0.6f * i, 0.6f * j));
                }
            }
            Assert.Equal(0, solver.setNumberOfPlates(20));
            for (int element = 1; element <= 20; element++)
            {
                int bottomLeft = (element - 1) / 5 * nodesPerRow + (element - 1) % 5 + 1;
                Assert.Equal(0, solver.setPlate(element, bottomLeft, bottomLeft + 1, bottomLeft + nodesPerRow + 1, bottomLeft + nodesPerRow,
                    200f, 25278.73f, 0.2f, 2400f, 1f, 1f, 1f, 1f, 95.25f, 104.75f, 25f, 1f, 0f, 420f));
            }
            Assert.Equal(0, solver.setNumberOfStiffeners(withStiffener ? 4 : 0));
            for (int member = 1; withStiffener && member <= 4; member++)
            {
                Assert.Equal(0, solver.setStiffener(member, member * nodesPerRow, (member + 1) * nodesPerRow, 0, 300f, 300f,
                    25278.73f, 0.2f, 2400f, 90000f, 1.142e9f, 6.75e8f, 6.75e8f, 1f, 1f, 1f, 1f));
            }
            Assert.Equal(0, solver.setNumberOfPointSupport(supported ? nodesPerRow : 0));
            for (int i = 1; supported && i <= nodesPerRow; i++)
            {
                Assert.Equal(0, solver.setPointSupport(i, i, 1, 1, 1, 1, 1, 1));
            }
            Assert.Equal(0, solver.setNumberOfSprings(0));
            Assert.Equal(0, solver.setNumberOfLoadCases(6, 0));
            for (int element = 1; element <= 20; element++)
            {
                Assert.Equal(0, solver.setSurfaceLoad(1, element, 0f, 0f, -5f));
            }
            Assert.Equal(0, solver.setNumberOfLoadCombinations(2, 1, 1));
            Assert.Equal(0, solver.setNumberOfCases(service, 0));
            Assert.Equal(0, solver.setNumberOfCases(ultimate, 1));
            for (short loadCase = 1; loadCase <= 6; loadCase++)
            {
                Assert.Equal(0, solver.setLoadCaseFactor(service, loadCase, loadCase == 1 ? 1.0f : 0f));
                Assert.Equal(0, solver.setLoadCaseFactor(ultimate, loadCase, loadCase == 1 ? 1.4f : 0f));
            }
            return solver;
        }
    }
}
