namespace Runtime.Utilities
{
    /// <summary>
    /// Describes the frames of the current call stack for diagnostics.
    /// </summary>
    public interface IStackTraceProvider
    {
        /// <summary>
        /// The method at the given frame, counted from the provider's own method.
        /// </summary>
        string GetFrameDescription(int frameNumber);

        string GetStackTrace();
    }
}
