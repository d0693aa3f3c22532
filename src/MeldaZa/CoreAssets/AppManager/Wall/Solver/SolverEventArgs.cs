namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// Stages of a solver run, reported to the window or console that started it.
    /// </summary>
    public enum SolverEventArgs
    {
        Initial,
        Predesign,
        SolverInputPreparation,
        SolverProcessing,
        Analysis,
        DesignStarting,
        Design,
        DesignFinished,
        DesignFeedbackFinished,
        SolverResultsPreparation,
        Finished,
        Failed,
        Cancelled
    }
}
