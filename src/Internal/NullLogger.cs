/*
 * A logger that accepts every call and does nothing with it. Log calls are ignored and never
 * invoke the message factory, IsEnabled reports false for every level, and adding or removing an
 * appender has no effect.
 */
using System;
using MeldaZa.CoreAssets.Logger;

namespace Internal
{
    /// <summary>
    /// Logger that discards every entry.
    /// </summary>
    internal sealed class NullLogger : ILogger
    {
        public void Log(LoggingLevel level, Func<string> messageFactory, Exception exception)
        {
        }

        public void Log(LoggingLevel level, Func<string> messageFactory)
        {
        }

        public void Log(LoggingLevel level, Exception exception)
        {
        }

        public bool IsEnabled(LoggingLevel level)
        {
            return false;
        }

        public void AddAppender(ILogSink appender)
        {
        }

        public void RemoveAppender(ILogSink appender)
        {
        }
    }
}
