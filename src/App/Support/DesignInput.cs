namespace App.Support
{
    internal interface DesignInput
    {
        /// <summary>
        /// Accepts one message string. How it is delivered depends on the implementation.
        /// </summary>
        void Post(string message);

        /// <summary>
        /// The solver holding the analysis results the design reads.
        /// </summary>
        FeaAnalysis.AnalysisSolver Solver { get; }
    }
}
