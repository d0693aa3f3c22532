namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// The levels of log entries.
    /// </summary>
    public enum LoggingLevel
    {
        Debug,
        ExtendedMessage,
        Notification,
        Warning,
        Error,
        Fatal,
        BasicMessage,
    }
}
