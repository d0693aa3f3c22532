namespace MeldaZa.CoreAssets.Licensing.Internals
{
    /// <summary>
    /// Receives the log lines of the licensing layer.
    /// </summary>
    public interface IFeedbackSink
    {
        void __n2707d75c94262297c7cded57(string text);
    }
}
