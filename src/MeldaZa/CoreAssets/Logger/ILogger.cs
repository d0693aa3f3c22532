using System;

namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Writes log entries; the message is built by the factory only when the level is enabled.
    /// </summary>
    public interface ILogger
    {
        void Log(LoggingLevel level, Func<string> messageFactory, Exception exception);

        void Log(LoggingLevel level, Func<string> messageFactory);

        void Log(LoggingLevel level, Exception exception);

        bool IsEnabled(LoggingLevel level);
    }
}
