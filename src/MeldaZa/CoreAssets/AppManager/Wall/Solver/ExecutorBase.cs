using EngineSupport;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// What runs the solver (the analysis window, the command line): receives the engine's
    /// messages and each finished stage of the run.
    /// </summary>
    public interface ExecutorBase : IEngineEventSink
    {
        void OnWorkFinished(SolverEventArgs state);
    }
}
