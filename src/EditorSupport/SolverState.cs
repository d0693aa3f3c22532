namespace EditorSupport
{
    /// <summary>
    /// Lifecycle of one solver run; a controller's State property holds one of these values.
    /// </summary>
    internal enum SolverState
    {
        Idle = 0,
        Solving = 1,
        Solved = 2,
        /// <summary>The model changed after the last run, so the results no longer match it.</summary>
        Outdated = 3
    }
}
