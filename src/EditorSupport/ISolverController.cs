/*
 * Drives the solver through StartSolver, Reset and Refresh. State uses the Idle, Solving, Solved
 * and Outdated values, alongside a StateChanged event. Results can be set through the property or
 * through SetResults, and contour drawings are created from parameters and assigned back.
 */
using System;
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace EditorSupport
{
    internal interface ISolverController
    {
        event EventHandler StateChanged;

        SolverState State { get; set; }

        bool DisableIsOutdatedCompletely { get; set; }


        WallSolverState Results { get; set; }


        AnalyticalModel AnalyticalModel { get; set; }

        WallStorageModel Input { get; set; }

        void SetResults(WallSolverState results);

        void StartSolver();

        void Reset();

        void Refresh();

        void AssignContoursDrawing(ContoursDrawingData2 drawing);

        ContoursDrawingData2 CreateContoursDrawing(ContoursDrawingParameters parameters);
    }
}
