namespace Runtime.Utilities
{
    /// <summary>
    /// Lets long work (meshing, import, analysis) poll whether it was cancelled.
    /// </summary>
    public interface CancellationChecker
    {
        bool IsCancellationRequested { get; }

        /// <summary>
        /// The token behind the signal, or null when it has none.
        /// </summary>
        System.Nullable<System.Threading.CancellationToken> InternalToken { get; }

        void ThrowIfCancellationRequested();
    }
}
