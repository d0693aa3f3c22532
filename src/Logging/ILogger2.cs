namespace Logging
{
    /// <summary>
    /// Writes messages of the three severities Logger2 hands on to the logger of the current
    /// level.
    /// </summary>
    internal interface ILogger2
    {
        void WriteDebug(string message);

        void WriteInfo(string message);

        void WriteError(string message);
    }

    /// <summary>
    /// The level LoggerFactory creates a logger for; None gives a logger that discards everything.
    /// </summary>
    internal enum LogLevel
    {
        None,
        Debug
    }
}
