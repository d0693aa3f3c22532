namespace MeldaZa.CoreAssets.Engine.Wall.Common
{
    /// <summary>
    /// LegacyEngineError is the zero value, so an unset code reads as that one; reordering members
    /// changes it.
    /// </summary>
    public enum EngineExceptionCode
    {
        LegacyEngineError,

        ErrorBuildingAnalysisModel, //Engine error when building physical model or analysis model

        UnrecognizedCode, //General/unspecified engine error
    }
}
