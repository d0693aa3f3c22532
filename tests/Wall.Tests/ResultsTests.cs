using System;
using System.IO;
using System.Linq;
using App.UnitDisplay;
using Codes;
using ContourEngine;
using CustomEntities;
using DiagramKinds;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using MeshLoading;
using Pagination;
using Runtime.Utilities;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// Results views (contours, diagrams) below their views, on the solved minimal project.
    /// </summary>
    public sealed class ResultsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ResultsTests_" + Guid.NewGuid().ToString("N"));

        public ResultsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }


        private sealed class NoCancellation : CancellationChecker
        {
            public bool IsCancellationRequested => false;

            public System.Threading.CancellationToken? InternalToken => null;

            public void ThrowIfCancellationRequested()
            {
            }
        }

        private WallSolverState Solve(WallStorageModel input = null)
        {
            input = input ?? MinimalProject.Create();
            var executor = new SolverExecutor(null, new NoCancellation(), new FileSystemService());
            WallSolverState state = executor.RunSolverOnResult(executor.PrepareSolverResult(input), Path.Combine(folder, "minimal.results"));
            Assert.True(state.IsSolved);
            return state;
        }

        [Fact]
        public void ContoursSpanTheSolverDisplacements()
        {
            WallSolverState state = Solve();
            var solver = state.EngineResultsCache.NodeDisplacements.Where(d => d.CombinationIndex == 0).ToArray();
            Assert.NotEmpty(solver);

            var components = new (ContourQuantityType Type, Func<NodeDisplacement, float> Value)[]
            {
                (ContourQuantityType.Dx, d => d.Dx),
                (ContourQuantityType.Dy, d => d.Dy),
                (ContourQuantityType.Dz, d => d.Dz),
            };
            foreach (var component in components)
            {
                // S1 (the first service combination), as the contours panel asks for it.
                var parameters = new ContoursDrawingParameters(ContourSelectionType.Service, component.Type, 0)
                {
                    ColorTable = Toggle.Feet5Colors,
                    DxyzBaseContourType = DxyzBaseContour.None,
                };
                ContoursDrawingData data = new ContoursDrawingBuilder().CreateDrawingData(state, parameters);

                // The solver's node displacements and the legend are both in millimetres here.
                Assert.Equal(solver.Min(component.Value), data.MinValue, 3);
                Assert.Equal(solver.Max(component.Value), data.MaxValue, 3);
                Assert.Equal(component.Type.ToString(), data.LegendCaption);
                Assert.Contains(NumberFormatter.Format(data.MinValue, MeldaZa.CoreAssets.GUI.DesktopControls.NativeNumberFormat.F10_3, ""), data.LegendInfo);
                Assert.NotEmpty(data.Elements);
            }

            // The wall moves: the contours are not all zero.
            Assert.True(solver.Any(d => Math.Abs(d.Dx) + Math.Abs(d.Dy) + Math.Abs(d.Dz) > 1e-6));
        }

        [Fact]
        public void ContoursOfAnUnknownCombinationAreInvalid()
        {
            WallSolverState state = Solve();

            var parameters = new ContoursDrawingParameters(ContourSelectionType.Service, ContourQuantityType.Dz, 5)
            {
                ColorTable = Toggle.Feet5Colors,
            };

            Assert.Same(ContoursDrawingData.Invalid, new ContoursDrawingBuilder().CreateDrawingData(state, parameters));
        }

        [Fact]
        public void DiagramAlongTheCutsGivesTheSolverSectionForces()
        {
            WallSolverState state = Solve();
            EngineResultsCache results = state.EngineResultsCacheInUserUnits;
            DiagramHelpers.DiagramBounds bounds = DiagramHelpers.ComputeBoundsFromLines(state);

            foreach (int combination in new[] { 0, 1 })
            {
                Assert.True(DiagramHelpers.TryComputeForceScale(state, bounds, DiagramType.WallCrossSectionalForceMux, combination, out _, out double min, out double max, out bool allZero));
                Assert.False(allZero);

                // The diagram reads each span at the cut above its lower line and below its upper line.
                double[] solver = results.CrossSectionalForces
                    .Where(f => f.LoadCombinationIndex == combination)
                    .Where(f => (f.SectionCut == SectionCut.AboveRow && f.Row < state.OriginalAnalyticalModel.Lines.CountY - 1) || (f.SectionCut == SectionCut.BelowRow && f.Row > 0))
                    .Select(f => Math.Round((double)f.Mux, 3))
                    .ToArray();
                Assert.Equal(solver.Min(), min, 3);
                Assert.Equal(solver.Max(), max, 3);

                // At the base cut: 36 kN x 1.2 m = 43.2 kN m under S1, 1.4 x 43.2 = 60.5 kN m under U1.
                CrossSectionalForces baseCut = results.GetCrossSectionalForces(combination, 0, SectionCut.AboveRow);
                double expected = combination == 0 ? 43.2 : 60.48;
                Assert.Equal(expected, Math.Abs(DiagramHelpers.GetForceValue(baseCut, DiagramType.Mux)), 0);
                Assert.Equal(Math.Abs(DiagramHelpers.GetForceValue(baseCut, DiagramType.Mux)), Math.Max(Math.Abs(min), Math.Abs(max)), 3);
            }
        }

        [Fact]
        public void PlateForcesUnderSelfWeightAloneAreMembraneForces()
        {
            // Without the out-of-plane pressure only the self weight is left, which loads the
            // wall in its plane.
            WallStorageModel input = MinimalProject.Create();
            input.Plates[0].Assignments.UniformAreaLoadAssignments.Clear();
            WallSolverState state = Solve(input);

            // Element 1 (0..0.6 m at the fixed base) carries the wall above its centre under S1:
            // 2400 kg/m3 x 9.81 x 0.2 m x 2.1 m = 9.9 kN/m of compression, and nothing bends it.
            ElementInternalForcesAndMoments forces = state.EngineResultsCache.AreaElementInternalForcesAndMoments.Single(f => f.CombinationIndex == 0 && f.ElementId == 1);
            Assert.InRange(forces.Nyy, -11.5f, -8.5f);
            Assert.InRange(Math.Abs(forces.Myy), 0f, 0.01f);
        }

        [Fact]
        public void StiffenerFlexureRowHoldsTheGoverningForces()
        {
            // A 300 x 300 mm column along the free edge x = 3.0 m.
            WallStorageModel input = MinimalProject.Create();
            var column = new LinearObject(new Point(3, 0), new Point(3, 2.4));
            column.Assignments.StiffenerLabel = "R300x300";
            column.Assignments.Id = 2;
            input.LinearObjects.Add(column);
            WallSolverState state = Solve(input);

            EngineResultsCache results = state.EngineResultsCache;
            StiffenerFlexureReinforcementEnvelope row = results.StiffenerFlexureReinforcementEnvelopes.Single(e => e.StiffenerId == 1);
            StiffenerInternalForces forces = results.StiffenerInternalForces.Single(f => f.CombinationIndex == row.LoadConbinationIndex && f.StiffenerElementId == 1);
            // The base member is pressed by the self weight and bent out of the wall's plane by
            // the pressure; the row holds the forces of its governing combination.
            Assert.True(Math.Abs(forces.StartForces.Nx) > 1f, $"N = {forces.StartForces.Nx}");
            Assert.Equal(Math.Abs(forces.StartForces.Nx), Math.Abs(row.Pu), 1);
            Assert.Equal(Math.Abs(forces.StartForces.BMy), Math.Abs(row.Muy), 1);
            Assert.Equal(Math.Abs(forces.StartForces.BMz), Math.Abs(row.Muz), 1);
        }

        [Fact]
        public void UltimateAndEnvelopeContoursSpanTheirResults()
        {
            WallSolverState state = Solve();
            EngineResultsCache results = state.EngineResultsCache;

            // U1, the first ultimate combination, follows S1 in the solver's combinations.
            float[] ultimate = results.NodeDisplacements.Where(d => d.CombinationIndex == 1).Select(d => d.Dz).ToArray();
            var parameters = new ContoursDrawingParameters(ContourSelectionType.Ultimate, ContourQuantityType.Dz, 0) { ColorTable = Toggle.Feet5Colors };
            ContoursDrawingData data = new ContoursDrawingBuilder().CreateDrawingData(state, parameters);
            Assert.Equal(ultimate.Min(), data.MinValue, 3);
            Assert.Equal(ultimate.Max(), data.MaxValue, 3);
            Assert.NotEmpty(ContourExtremeValuesHelper.ComputeExtremeValues(state).UltimateDz.Extremes);

            // The envelope items of the contours tree: the least Dz of the service combinations.
            float[] envelope = results.NodeDisplacementEnvelopes.Select(e => e.Dz.MinNegativeValue).ToArray();
            parameters = new ContoursDrawingParameters(ContourSelectionType.None, DirectionalContourType.DzNegative, 0) { ColorTable = Toggle.Feet5Colors };
            data = new ContoursDrawingBuilder().CreateDrawingData(state, parameters);
            Assert.Equal(envelope.Min(), data.MinValue, 3);
            Assert.Equal(envelope.Max(), data.MaxValue, 3);

            // The vertical steel of the design: the base elements carry the most.
            float[] steel = results.PlateFlexureReinforcementEnvelopes.Select(e => e.AreaOfSteel_v).ToArray();
            parameters = new ContoursDrawingParameters(ContourSelectionType.None, DirectionalContourType.AsY, 0) { ColorTable = Toggle.Feet5Colors };
            data = new ContoursDrawingBuilder().CreateDrawingData(state, parameters);
            Assert.Equal(steel.Max(), data.MaxValue, 3);
        }
    }
}
