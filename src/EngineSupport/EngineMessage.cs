namespace EngineSupport
{
    public enum EngineMessage
    {
        /// <summary>
        /// None is 0, so a default-initialised EngineMessage means no message.
        /// </summary>
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,

        /// <summary>
        /// Stages of a run: the analysis model is built, the analysis runs, the design is prepared
        /// and runs, and the results are read back.
        /// </summary>
        Prepare = 5,
        Analysis = 6,
        Design = 7,
        Completed = 8,
    }
}
