using System;
using System.IO;
using App.Support;
using EngineSupport;
using FeaAnalysis;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using Xunit;

namespace Wall.Tests
{
    public class DesignTests
    {
        private const short ServiceCombination = 1;
        private const short UltimateCombination = 2;
        private const float Thickness = 0.2f;
        private const float ConcreteStrength = 25000f;
        private const float SteelStrength = 420000f;
        private const float CoverHorizontal = 0.09525f;
        private const float CoverVertical = 0.10475f;

        /// <summary>
        /// The runner's part in the design run: it hands the engine its solver and takes its
        /// messages.
        /// </summary>
        private sealed class RunInput : DesignInput
        {
            public RunInput(AnalysisSolver solver)
            {
                Solver = solver;
            }

            public AnalysisSolver Solver { get; }

            public void Post(string message)
            {
            }
        }

        /// <summary>
        /// The minimal project's engine model, solved.
        /// </summary>
        private static AnalysisSolver SolveMinimalWall(bool withStiffener = false)
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel(withStiffener: withStiffener);
            solver.Run(1, 1, false, null, (ref string message) => { });
            byte status = 0;
            solver.GetAnalysisStatus(ref status);
            Assert.Equal(1, status);
            return solver;
        }

        /// <summary>
        /// The design inputs in the order AnalysisModelBuilder.ValidateModelInputs sends them:
        /// criteria Plt-200_1C#10 (one curtain, minimum 0.2 % horizontal and 0.12 % vertical,
        /// maximum 8 %, curtain 95.25 mm and 104.75 mm from the face), Gr420 (Es = 200 000 MPa).
        /// The values are in the metric reference units: mm, MPa and kg/m3.
        /// </summary>
        private static void SetDesignInputs(IWallDesignEngine engine, bool withStiffener = false)
        {
            const float length = 1000f;
            const float stress = 0.001f;
            const float weight = 2400f;
            Assert.Equal(0, engine.setEngineUnits(1));
            Assert.Equal(0, engine.setModelOptions(0, 0));
            Assert.Equal(0, engine.setNumberOfNodes(30));
            Assert.Equal(0, engine.setNumberOfPlates(20));
            for (int element = 1; element <= 20; element++)
            {
                Assert.Equal(0, engine.setPlate(element, length * Thickness, stress * ConcreteStrength, stress * 25278730f, weight, 0, stress * SteelStrength, stress * 2.0e8f,
                    0.2f, 8f, 0.12f, 8f, 1, 0, 0, length * CoverHorizontal, length * CoverVertical, length * CoverHorizontal, length * CoverVertical));
            }
            Assert.Equal(0, engine.setNumberOfStiffeners(withStiffener ? 4 : 0));
            for (int member = 1; withStiffener && member <= 4; member++)
            {
                // Rectangular section, bars on all four faces, 1 % to 8 %, 40 mm covers.
                Assert.Equal(0, engine.setStiffener(member, 0, 0, length * 0.3f, length * 0.3f, 0f, 0f, 0f, 0f, stress * ConcreteStrength, 0, weight, stress * SteelStrength, stress * 2.0e8f,
                    1f, 8f, 2, length * 0.04f, length * 0.04f, length * 0.04f, length * 0.04f, 0));
            }
            Assert.Equal(0, engine.setNumberOfLoadCombinations(2));
            Assert.Equal(0, engine.setNumberOfCases(ServiceCombination, 0));
            Assert.Equal(0, engine.setNumberOfCases(UltimateCombination, 1));
        }

        private static float[] DesignPlate(IWallDesignEngine engine, short element)
        {
            byte curtains = 0, statusH = 0, statusV = 0;
            short comboH = 0, comboV = 0;
            float areaH = 0, ratioH = 0, axialH = 0, momentH = 0, areaV = 0, ratioV = 0, axialV = 0, momentV = 0;
            Assert.Equal(0, engine.getDesignPlate(element, ref curtains, ref areaH, ref ratioH, ref axialH, ref momentH, ref comboH, ref statusH,
                ref areaV, ref ratioV, ref axialV, ref momentV, ref comboV, ref statusV));
            return new float[] { curtains, areaH, ratioH, axialH, momentH, comboH, statusH, areaV, ratioV, axialV, momentV, comboV, statusV };
        }

        [Theory]
        [InlineData(DesignCodes.ACI14)]
        [InlineData(DesignCodes.ACI11)]
        [InlineData(DesignCodes.ACI02)]
        [InlineData(DesignCodes.ACI08)]
        [InlineData(DesignCodes.ACI05)]
        [InlineData(DesignCodes.CSA14)]
        [InlineData(DesignCodes.CSA04)]
        [InlineData(DesignCodes.CSA94)]
        public void MinimalWall_BaseElementSteelCarriesTheFactoredMomentAndIsAtLeastTheMinimum(DesignCodes code)
        {
            AnalysisSolver solver = SolveMinimalWall();
            IWallDesignEngine engine = EngineFactory.CreateDesignEngine(code);
            SetDesignInputs(engine);
            Assert.Equal(0, engine.RunDesign(false, new RunInput(solver)));
            byte designStatus = 0;
            engine.GetDesignStatus(ref designStatus);
            Assert.Equal(1, designStatus);

            // Element 1 (0..0.6 m at the fixed base): the cantilever strip gives my = 1.4 x 5 x
            // 2.1^2 / 2 = 15.4 kN.m/m at its centre; the vertical bars are designed for the
            // Wood-Armer moment |my| + |mxy| (mx is only the Poisson share and smaller than |mxy|
            // would need for the other branch). The solver's values are used below.
            float mx = 0, my = 0, mxy = 0, nx = 0, ny = 0, nxy = 0;
            Assert.Equal(0, solver.getPlateInternalForcesAndMoments(1, UltimateCombination, ref nx, ref ny, ref nxy, ref mx, ref my, ref mxy));
            Assert.InRange(Math.Abs(my), 13.0, 18.0);
            double mu = Math.Abs(my) + Math.Abs(mxy);

            float[] plate = DesignPlate(engine, 1);
            Assert.Equal(1f, plate[0]);
            Assert.Equal(0f, plate[12]);
            Assert.Equal(UltimateCombination, (short)plate[11]);
            // The engines give steel areas in mm2/m; m2/m below.
            double area = 1e-6;
            double areaV = plate[7] * area;
            bool csa = code == DesignCodes.CSA14 || code == DesignCodes.CSA04 || code == DesignCodes.CSA94;
            // Minimum vertical steel: ACI 0.12 % x 0.2 m = 240 mm2/m, CSA 0.15 % = 300 mm2/m.
            double minimumVertical = (csa ? 0.0015 : 0.0012) * Thickness;
            Assert.True(areaV >= minimumVertical * 0.999, $"As = {areaV} m2/m");
            // By hand, one curtain: d is 104.75 mm from the compression face for a negative my and
            // 200 - 104.75 = 95.25 mm for a positive one. ACI: a = As fy / (0.85 f'c b), phi Mn =
            // 0.9 As fy (d - a / 2), phi = 0.9 as the steel strain is far above 0.005. CSA: a =
            // phi_s As fy / (alpha1 phi_c f'c b), Mr = phi_s As fy (d - a / 2), phi_s = 0.85, phi_c
            // = 0.65 (0.6 in CSA A23.3-94), alpha1 = 0.85 - 0.0015 f'c = 0.8125. For Mu = 16: As
            // about 16 / (0.9 x 420 000 x 0.09) = 470 mm2/m (CSA about 500), so strength governs,
            // not the minimum.
            double d = my < 0 ? CoverVertical : Thickness - CoverVertical;
            double phiS = csa ? 0.85 : 0.9;
            double phiC = code == DesignCodes.CSA94 ? 0.6 : 0.65;
            double a = csa
                ? 0.85 * areaV * SteelStrength / ((0.85 - 0.0015 * ConcreteStrength / 1000.0) * phiC * ConcreteStrength)
                : areaV * SteelStrength / (0.85 * ConcreteStrength);
            double phiMn = phiS * areaV * SteelStrength * (d - a / 2.0);
            Assert.True(phiMn >= 0.999 * mu, $"phi Mn = {phiMn}, Mu = {mu}");
            Assert.True(phiMn <= 1.05 * mu, $"phi Mn = {phiMn}, Mu = {mu}");
            Assert.Equal(mu, Math.Abs(plate[10]), 2);
            // Horizontal steel: mx is only the Poisson share here, so the 0.2 % minimum governs.
            Assert.True(plate[1] * area >= 0.002 * Thickness * 0.999, $"As = {plate[1] * area} m2/m");
            Assert.Equal(0f, plate[6]);
        }

        [Theory]
        [InlineData(DesignCodes.ACI14)]
        [InlineData(DesignCodes.ACI11)]
        [InlineData(DesignCodes.ACI02)]
        [InlineData(DesignCodes.ACI08)]
        [InlineData(DesignCodes.ACI05)]
        [InlineData(DesignCodes.CSA14)]
        [InlineData(DesignCodes.CSA04)]
        [InlineData(DesignCodes.CSA94)]
        public void MinimalWall_ResultsWrittenAndLoadedBackAreTheSame(DesignCodes code)
        {
            AnalysisSolver solver = SolveMinimalWall();
            IWallDesignEngine engine = EngineFactory.CreateDesignEngine(code);
            SetDesignInputs(engine);
            engine.RunDesign(false, new RunInput(solver));
            string folder = Path.Combine(Path.GetTempPath(), "DesignTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "wall0053.res");
                int line = 0;
                Assert.Equal(0, engine.WriteResults(ref file, ref line));
                float[][] before = new float[21][];
                for (short element = 1; element <= 20; element++)
                {
                    before[element] = DesignPlate(engine, element);
                }
                float[] envelope = new float[6];
                short[] combos = new short[6];
                Assert.Equal(0, engine.getEnvelopedNodeDisplacements(27, ref envelope[0], ref combos[0], ref envelope[1], ref combos[1],
                    ref envelope[2], ref combos[2], ref envelope[3], ref combos[3], ref envelope[4], ref combos[4], ref envelope[5], ref combos[5]));

                // A new engine, as the runner makes one to read earlier results.
                IWallDesignEngine reloaded = EngineFactory.CreateDesignEngine(code);
                Assert.Equal(0, reloaded.LoadResults(ref file, 1));
                byte designStatus = 0;
                reloaded.GetDesignStatus(ref designStatus);
                Assert.Equal(1, designStatus);
                for (short element = 1; element <= 20; element++)
                {
                    Assert.Equal(before[element], DesignPlate(reloaded, element));
                }
                float[] envelopeAfter = new float[6];
                short[] combosAfter = new short[6];
                Assert.Equal(0, reloaded.getEnvelopedNodeDisplacements(27, ref envelopeAfter[0], ref combosAfter[0], ref envelopeAfter[1], ref combosAfter[1],
                    ref envelopeAfter[2], ref combosAfter[2], ref envelopeAfter[3], ref combosAfter[3], ref envelopeAfter[4], ref combosAfter[4], ref envelopeAfter[5], ref combosAfter[5]));
                Assert.Equal(envelope, envelopeAfter);
                Assert.Equal(combos, combosAfter);

                // The envelope is over the service combination: the top node's dz is its minimum.
                float dx = 0, dy = 0, dz = 0, rx = 0, ry = 0, rz = 0;
                Assert.Equal(0, solver.getNodeDisplacements(27, ServiceCombination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz));
                Assert.Equal(dz, envelope[4]);
                Assert.Equal(ServiceCombination, combos[4]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
        private static float[] StiffenerFlexure(IWallDesignEngine engine, int member)
        {
            float area = 0, ratio = 0, axial = 0, moment2 = 0, moment3 = 0;
            short combination = 0;
            byte status = 0;
            Assert.Equal(0, engine.getDesignStiffFlex(member, ref area, ref ratio, ref combination, ref moment2, ref moment3, ref axial, ref status));
            return new float[] { area, ratio, combination, moment2, moment3, axial, status };
        }

        private static float[] StiffenerShear(IWallDesignEngine engine, int member)
        {
            float[] v = new float[13];
            short combination1 = 0, combination2 = 0;
            byte status = 0;
            Assert.Equal(0, engine.getDesignStiffShear(member, ref v[0], ref combination1, ref v[1], ref v[2], ref v[3], ref v[4], ref v[5],
                ref combination2, ref v[6], ref v[7], ref v[8], ref v[9], ref status));
            v[10] = combination1;
            v[11] = combination2;
            v[12] = status;
            return v;
        }

        [Theory]
        [InlineData(DesignCodes.ACI14)]
        [InlineData(DesignCodes.ACI11)]
        [InlineData(DesignCodes.ACI02)]
        [InlineData(DesignCodes.ACI08)]
        [InlineData(DesignCodes.ACI05)]
        [InlineData(DesignCodes.CSA14)]
        [InlineData(DesignCodes.CSA04)]
        [InlineData(DesignCodes.CSA94)]
        public void MinimalWallWithStiffener_StiffenerSteelIsAtLeastTheMinimumAndLoadsBack(DesignCodes code)
        {
            AnalysisSolver solver = SolveMinimalWall(true);
            IWallDesignEngine engine = EngineFactory.CreateDesignEngine(code);
            SetDesignInputs(engine, true);
            Assert.Equal(0, engine.RunDesign(false, new RunInput(solver)));
            byte designStatus = 0;
            engine.GetDesignStatus(ref designStatus);
            Assert.Equal(1, designStatus);

            // The base member carries little of the wall's load here, so its steel is the 1 %
            // minimum: 0.01 x 0.3 x 0.3 = 900 mm2, designed for the ultimate combination.
            float[] flexure = StiffenerFlexure(engine, 1);
            Assert.Equal(0f, flexure[6]);
            double area = 1e-6;
            Assert.True(flexure[0] * area >= 0.01 * 0.09 * 0.999, $"As = {flexure[0] * area} m2");
            Assert.True(flexure[1] >= 0.999f, $"ratio = {flexure[1]} %");
            Assert.Equal(UltimateCombination, (short)flexure[2]);
            float[] shear = StiffenerShear(engine, 1);
            Assert.Equal(0f, shear[12]);

            string folder = Path.Combine(Path.GetTempPath(), "DesignTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "wall0053.res");
                int line = 0;
                Assert.Equal(0, engine.WriteResults(ref file, ref line));
                IWallDesignEngine reloaded = EngineFactory.CreateDesignEngine(code);
                Assert.Equal(0, reloaded.LoadResults(ref file, 1));
                for (int member = 1; member <= 4; member++)
                {
                    Assert.Equal(StiffenerFlexure(engine, member), StiffenerFlexure(reloaded, member));
                    Assert.Equal(StiffenerShear(engine, member), StiffenerShear(reloaded, member));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
