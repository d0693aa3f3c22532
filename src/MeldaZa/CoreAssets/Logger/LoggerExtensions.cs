using System;

namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// The logging call under the name some callers use.
    /// </summary>
    public static class LoggerExtensions
    {
        public static void __n6731f2e1fe6b5e1b7c118d1b(this ILogger logger, LoggingLevel level, Func<string> messageFactory, Exception exception)
        {
            logger.Log(level, messageFactory, exception);
        }
    }
}
