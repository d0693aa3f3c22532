/*
 * A static facade that forwards each call to one shared ILogger, tagged with a fixed level. The
 * logger starts as a new LastChanceLogger and can be replaced through SetProvider. Messages are
 * passed on as factories, and plain strings are wrapped in lambdas, so the text is built only if
 * the logger calls the factory.
 */
using System;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Logger.Logging;

namespace Logging2
{
    /// <summary>
    /// Static entry point forwarding log entries to the current logger.
    /// </summary>
    internal static class LogService
    {
        private static ILogger s_instance = new LastChanceLogger();

        public static ILogger Instance
        {
            get { return s_instance; }
            private set { s_instance = value; }
        }

        public static void SetProvider(ILogger logProvider)
        {
            // A null provider is rejected, so Instance is never null.
            Instance = logProvider ?? throw new ArgumentNullException(nameof(logProvider));
        }

        public static void LogWarning(string message, Exception exception)
        {
            Instance.Log(LoggingLevel.Warning, () => message, exception);
        }

        public static void LogError(Func<string> messageFactory)
        {
            Instance.Log(LoggingLevel.Error, messageFactory);
        }

        public static void LogError(string message, Exception exception)
        {
            Instance.Log(LoggingLevel.Error, () => message, exception);
        }

        public static void LogExtendedMessage(Func<string> messageFactory)
        {
            Instance.Log(LoggingLevel.ExtendedMessage, messageFactory);
        }

        public static void LogError2(Exception exception)
        {
            // This overload uses the exception-only Log overload, which lets the logger build the
            // message itself; LastChanceLogger, for example, formats the exception.
            // LogError(Exception) below passes a null factory instead, so LastChanceLogger writes
            // an empty message followed by the exception text.
            Instance.Log(LoggingLevel.Error, exception);
        }

        public static void LogError(Exception exception)
        {
            Instance.Log(LoggingLevel.Error, (Func<string>)null, exception);
        }

        public static void LogWarning(Func<string> messageFactory)
        {
            Instance.Log(LoggingLevel.Warning, messageFactory);
        }

        public static void LogDebug(Func<string> messageFactory)
        {
            Instance.Log(LoggingLevel.Debug, messageFactory);
        }

        public static void LogDebug(Func<string> messageFactory, Exception exception)
        {
            Instance.Log(LoggingLevel.Debug, messageFactory, exception);
        }
    }
}
