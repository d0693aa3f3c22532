using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.UnitDisplay;
using Codes;
using FeaAnalysis;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using MeshLoading;
using Runtime.Utilities;
using Xunit;

namespace Wall.Tests
{
    public class SolverTests
    {
        private const short ServiceCombination = 1;
        private const short UltimateCombination = 2;
        private const int NodesPerRow = 6;

        /// <summary>
        /// Adds a line load along the top edge (nodes 25 to 30) to case A.
        /// </summary>
        private static void AddTopEdgeLoad(AnalysisSolver solver, float px, float py)
        {
            for (int node = 25; node < 30; node++)
            {
                Assert.Equal(0, solver.setLineLoad(1, node, node + 1, px, py, 0f, 0f));
            }
        }

        private static List<string> Solve(AnalysisSolver solver, string folder = null)
        {
            var messages = new List<string>();
            solver.Run(1, 1, false, folder, (ref string message) => messages.Add(message));
            return messages;
        }

        private static float[] SectionForces(AnalysisSolver solver, short row, short cut, short combination)
        {
            byte valid = 0;
            float x = 0, vux = 0, nuy = 0, vuz = 0, mux = 0, muy = 0, muz = 0;
            Assert.Equal(0, solver.getCrossSectionalForces(row, cut, combination, ref valid, ref x, ref vux, ref nuy, ref vuz, ref mux, ref muy, ref muz));
            return new float[] { valid, x, vux, nuy, vuz, mux, muy, muz };
        }

        private static float[] ReactionSums(AnalysisSolver solver, short combination)
        {
            float fx = 0, fy = 0, fz = 0, mx = 0, my = 0, mz = 0;
            Assert.Equal(0, solver.getNodeSumOfReactionsAtGravityCenter(combination, ref fx, ref fy, ref fz, ref mx, ref my, ref mz));
            return new[] { fx, fy, fz, mx, my, mz };
        }

        private static float TopDeflection(AnalysisSolver solver, short combination)
        {
            // Node 27 is on the top edge (y = 2.4 m) at x = 1.2 m, next to the middle.
            float dx = 0, dy = 0, dz = 0, rx = 0, ry = 0, rz = 0;
            Assert.Equal(0, solver.getNodeDisplacements(27, combination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz));
            return dz;
        }

        [Fact]
        public void MinimalWall_ReactionsBalanceTheAppliedLoad()
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel();
            Solve(solver);
            byte status = 0;
            solver.GetAnalysisStatus(ref status);
            Assert.Equal(1, status);

            // 5 kN/m2 x 3.0 m x 2.4 m = 36 kN, and 1.4 x 36 = 50.4 kN, pushing along -Z.
            float[] loads = new float[6];
            Assert.Equal(0, solver.getSumOfLoadsAtGravityCenter(ServiceCombination, ref loads[0], ref loads[1], ref loads[2], ref loads[3], ref loads[4], ref loads[5]));
            Assert.Equal(-36.0, loads[2], 3);
            Assert.Equal(36.0, ReactionSums(solver, ServiceCombination)[2], 3);
            Assert.Equal(50.4, ReactionSums(solver, UltimateCombination)[2], 3);

            int count = 0;
            solver.getNumberNodalReactions(ref count);
            Assert.Equal(NodesPerRow, count);
            double sum = 0.0;
            for (int j = 1; j <= count; j++)
            {
                int node = 0;
                float fx = 0, fy = 0, fz = 0, mx = 0, my = 0, mz = 0;
                Assert.Equal(0, solver.getNodalReaction(j, UltimateCombination, ref node, ref fx, ref fy, ref fz, ref mx, ref my, ref mz));
                Assert.InRange(node, 1, NodesPerRow);
                sum += fz;
            }
            Assert.Equal(50.4, sum, 3);
        }

        [Fact]
        public void MinimalWall_BaseMomentIsLoadTimesHalfHeight()
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel();
            Solve(solver);

            // The cut just above the base row carries the whole wall: V = 36 kN and M = 36 x 1.2 =
            // 43.2 kN.m for S1, 60.48 kN.m for U1. Equilibrium makes these exact up to rounding.
            float[] service = SectionForces(solver, 1, 2, ServiceCombination);
            Assert.Equal(1f, service[0]);
            Assert.Equal(1.5, service[1], 3);
            Assert.Equal(36.0, service[4], 2);
            Assert.Equal(43.2, Math.Abs(service[5]), 2);
            Assert.Equal(60.48, Math.Abs(SectionForces(solver, 1, 2, UltimateCombination)[5]), 2);
            // Nothing lies below the base row.
            Assert.Equal(0f, SectionForces(solver, 1, 1, ServiceCombination)[0]);
        }

        [Fact]
        public void MinimalWall_TipDeflectionNearCantileverStrip()
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel();
            Solve(solver);

            // Strip in cylindrical bending: w H^4 / (8 D), D = E t^3 / (12 (1 - nu^2)) = 17 555
            // kN.m, gives 1.18 mm (displacements come back in mm). With free sides the plate lies between that strip and a beam of
            // E t^3 / 12 (1.18 / (1 - nu^2) = 1.23 mm, 4 % more), and five elements over the
            // height add a few percent of discretisation error; 10 % covers both.
            double expected = 1000.0 * 5.0 * Math.Pow(2.4, 4) / (8.0 * 25278730.0 * Math.Pow(0.2, 3) / (12.0 * (1.0 - 0.04)));
            Assert.InRange(-TopDeflection(solver, ServiceCombination), 0.9 * expected, 1.1 * expected);
            Assert.InRange(-TopDeflection(solver, UltimateCombination), 0.9 * 1.4 * expected, 1.1 * 1.4 * expected);
        }

        [Fact]
        public void MinimalWall_ResultsWrittenAndLoadedBackAreTheSame()
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel();
            Solve(solver);
            string folder = Path.Combine(Path.GetTempPath(), "SolverTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "wall0052.res");
                int line = 0;
                Assert.Equal(0, solver.WriteResults(ref file, ref line));
                Assert.True(File.Exists(file));

                // The reuse path builds the model again on a new solver, then loads the file.
                AnalysisSolver reloaded = MinimalProject.CreateEngineModel();
                Assert.Equal(0, reloaded.LoadResults(ref file, 1));
                byte status = 0;
                reloaded.GetAnalysisStatus(ref status);
                Assert.Equal(1, status);
                Assert.Equal(TopDeflection(solver, ServiceCombination), TopDeflection(reloaded, ServiceCombination));
                Assert.Equal(ReactionSums(solver, UltimateCombination), ReactionSums(reloaded, UltimateCombination));
                Assert.Equal(SectionForces(solver, 2, 1, ServiceCombination), SectionForces(reloaded, 2, 1, ServiceCombination));
                float[] before = new float[6], after = new float[6];
                Assert.Equal(0, solver.getPlateInternalForcesAndMoments(3, ServiceCombination, ref before[0], ref before[1], ref before[2], ref before[3], ref before[4], ref before[5]));
                Assert.Equal(0, reloaded.getPlateInternalForcesAndMoments(3, ServiceCombination, ref after[0], ref after[1], ref after[2], ref after[3], ref after[4], ref after[5]));
                Assert.Equal(before, after);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModelWithoutSupport_IsReportedNotSolved()
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel(supported: false);
            string folder = Path.Combine(Path.GetTempPath(), "SolverTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                List<string> messages = Solve(solver, folder);

                byte status = 1;
                solver.GetAnalysisStatus(ref status);
                Assert.Equal(0, status);
                Assert.Contains(messages, m => m.StartsWith("Error") && m.Contains("support"));
                // The same lines go to the messages file that ResultsReader.ReadSolverMessages reads.
                Assert.Equal(messages, File.ReadAllLines(Path.Combine(folder, "wall0022.res")));
                float dx = 0, dy = 0, dz = 0, rx = 0, ry = 0, rz = 0;
                Assert.Equal(1, solver.getNodeDisplacements(27, ServiceCombination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The wall as a cantilever strip under 2500 kN/m of compression on its top edge (P = 7500
        /// kN for S1) besides the pressure. Pcr = pi^2 E t^3 b / (12 (1 - nu^2) 4 H^2) = 22 560 kN,
        /// so P/Pcr = 0.33: with second-order effects the tip deflection grows by about 1/(1 -
        /// P/Pcr) = 1.50 over the linear run (1.48 for the uniform pressure), and the base moment
        /// takes P times that deflection on top of 43.2 kN.m.
        /// </summary>
        [Fact]
        public void MinimalWallUnderCompression_SecondOrderAmplifiesDeflectionAndBaseMoment()
        {
            AnalysisSolver linear = MinimalProject.CreateEngineModel();
            AddTopEdgeLoad(linear, 0f, -2500f);
            Solve(linear);
            AnalysisSolver secondOrder = MinimalProject.CreateEngineModel();
            Assert.Equal(0, secondOrder.setModelOptions(1, 0, 0, 7));
            AddTopEdgeLoad(secondOrder, 0f, -2500f);
            List<string> messages = Solve(secondOrder);

            Assert.DoesNotContain(messages, m => m.StartsWith("Warning") || m.StartsWith("Error"));
            double linearTip = TopDeflection(linear, ServiceCombination);
            double amplification = TopDeflection(secondOrder, ServiceCombination) / linearTip;
            Assert.InRange(amplification, 0.9 / (1.0 - 7500.0 / 22560.0), 1.1 / (1.0 - 7500.0 / 22560.0));
            Assert.Equal(43.2, Math.Abs(SectionForces(linear, 1, 2, ServiceCombination)[5]), 1);
            double moment = 43.2 + 7500.0 * Math.Abs(TopDeflection(secondOrder, ServiceCombination)) / 1000.0;
            Assert.InRange(Math.Abs(SectionForces(secondOrder, 1, 2, ServiceCombination)[5]), 0.95 * moment, 1.05 * moment);
        }

        /// <summary>
        /// The in-plane shear check of the base section under 10 kN/m along the top edge and 100
        /// kN/m of compression (U1: Vu = 42 kN, Mu = 100.8 kN.m, Nu = 420 kN), lw = 3.0 m, h = 0.2
        /// m, d = 2.4 m, f'c = 25 MPa. Simplified: phiVc = 0.75 x 0.17 x 5 MPa x 0.2 x 2.4 = 306
        /// kN. Detailed: 0.27 x 5 MPa x 0.48 m2 + 420 x 2.4 / 12 = 732 kN, against [0.05 x 5 MPa +
        /// 3.0 (0.1 x 5 MPa + 0.2 x 420 / 0.6) / (2.4 - 1.5)] x 0.48 m2 = 1144 kN, so phiVc = 0.75
        /// x 732 = 549 kN. Without the horizontal load there is no in-plane moment, so the first
        /// expression alone applies: 549 kN again.
        /// </summary>
        [Theory]
        [InlineData(1, 10f, 306.0)]
        [InlineData(2, 10f, 549.0)]
        [InlineData(2, 0f, 549.0)]
        public void MinimalWall_InPlaneShearStrengthFollowsTheChosenEquation(byte equation, float horizontalLoad, double expected)
        {
            AnalysisSolver solver = MinimalProject.CreateEngineModel();
            Assert.Equal(0, solver.setModelOptions(0, equation, 0, 7));
            AddTopEdgeLoad(solver, horizontalLoad, -100f);
            Solve(solver);

            byte flag = 0;
            short combination = 0;
            float nu = 0, mu = 0, vu = 0, phiVc = 0, unused = 0;
            Assert.Equal(0, solver.getParticularPierCheckStatus(1, 2, 1, ref flag, ref combination, ref nu, ref mu, ref vu, ref phiVc, ref unused, ref unused, ref unused, ref unused));
            Assert.Equal(UltimateCombination, combination);
            Assert.Equal(420.0, nu, 1);
            Assert.Equal(10.08 * horizontalLoad, Math.Abs(mu), 1);
            Assert.Equal(4.2 * horizontalLoad, vu, 1);
            Assert.Equal(expected, phiVc, 0);
        }

        private sealed class NoCancellation : CancellationChecker
        {
            public bool IsCancellationRequested => false;

            public System.Threading.CancellationToken? InternalToken => null;

            public void ThrowIfCancellationRequested()
            {
            }
        }

        /// <summary>
        /// The minimal project through the program's own chain: the model goes to
        /// the reference units (m, mm, MPa, kg/m3, kN/m2), is meshed, sent to the solver and read
        /// back. The S1 tip deflection is the strip value in mm with the default plate's service
        /// out-of-plane cracking factor 0.7 (PCC1): 1.18 / 0.7 = 1.69 mm; the S1 vertical reactions
        /// sum to the self weight, 2400 kg/m3 x 9.80665 x 0.2 m x 3.0 m x 2.4 m = 33.9 kN.
        /// </summary>
        [Fact]
        public void MinimalProject_ThroughTheExecutor_GivesTheHandValuesInReferenceUnits()
        {
            var model = MinimalProject.Create();

            string folder = Path.Combine(Path.GetTempPath(), "SolverTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var executor = new SolverExecutor(null, new NoCancellation(), new FileSystemService());
                WallSolverState state = executor.RunSolverOnResult(executor.PrepareSolverResult(model), Path.Combine(folder, "minimal.results"));
                Assert.True(state.IsSolved);

                double expected = 1000.0 * 5.0 * Math.Pow(2.4, 4) / (8.0 * 0.7 * 25278730.0 * Math.Pow(0.2, 3) / (12.0 * (1.0 - 0.04)));
                float tip = -state.EngineResultsCache.NodeDisplacements.Where(d => d.CombinationIndex == 0).Min(d => d.Dz);
                Assert.InRange(tip, 0.9 * expected, 1.1 * expected);
                Assert.Equal(33.9, Math.Abs(state.EngineResultsCache.SumOfRactionsAtCenterOfGravity[0].Fy), 1);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
