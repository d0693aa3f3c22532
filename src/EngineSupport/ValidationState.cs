/*
 * Holds pass/fail flags from several checks, plus the engine input bytes; IsValid combines the
 * flags.
 */
namespace EngineSupport
{
    public sealed class ValidationState
    {
        public bool AreParametersValid { get; set; }
        public bool? EngineInputIsValid { get; set; }
        public bool? AnalysisResultsAreValid { get; set; }
        public bool? DesignResultsAreValid { get; set; }
        public byte[] EngineInputFileBytes { get; set; }

        /// <summary>
        /// A stage left null counts as passed, but AreParametersValid must be true outright.
        /// </summary>
        public bool IsValid => AreParametersValid && (EngineInputIsValid ?? true) && (DesignResultsAreValid ?? true) && (AnalysisResultsAreValid ?? true);
    }
}
