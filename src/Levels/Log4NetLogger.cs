/*
 * Writes log events to the log4net logger with the empty name, after a chain of log sinks has had
 * a chance to change or drop each message. The message is built lazily and only when the level is
 * enabled. Sinks run in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Internal;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Logger;
using log4net;

namespace Levels
{
    internal sealed class Log4NetLogger : ILogger
    {
        private readonly ILog log;

        private readonly List<ILogSink> extensions = new List<ILogSink>(); 
        
        public Log4NetLogger()
        {
            LevelRegistry.EnsureInstance();
            log = LogManager.GetLogger(string.Empty);
        }

        public void Log(LoggingLevel level, Func<string> messageBuilder, Exception exception)
        {
            var logLevel = LevelRegistry.Instance.GetLevel(level);

            // Returning here means a disabled level never invokes messageBuilder, so costly
            // message text is built only when it will be logged.
            if (!log.Logger.IsEnabledFor(logLevel))
            {
                return;
            }

            // A null builder gives an empty message, which lets the exception-only overload log
            // just the exception.
            var message = messageBuilder == null ? string.Empty : messageBuilder.Invoke();
            // Each sink may rewrite the message by reference; the first one that returns Skipped
            // drops the event, and later sinks are not called.
            foreach (var extension in this.extensions)
            {
                if (extension.Write(level, ref message, exception) == LogAction.Skipped)
                {
                    return;
                }
            }
            
            // Passing this type marks the caller boundary log4net uses to find the calling
            // location.
            log.Logger.Log(typeof(Log4NetLogger), logLevel, message, exception);
        }

        public void Log(LoggingLevel level, Func<string> messageBuilder)
        {
            this.Log(level, messageBuilder, null);
        }

        public void Log(LoggingLevel level, Exception exception)
        {
            this.Log(level, null, exception);
        }

        public bool IsEnabled(LoggingLevel level)
        {
            var logLevel = LevelRegistry.Instance.GetLevel(level);

            return log.Logger.IsEnabledFor(logLevel);
        }

        public void AddExtension(ILogSink extension)
        {
            if (extension == null)
            {
                throw new ArgumentNullException(nameof(extension));
            }

            // A sink already in the list is not added twice, so it runs once per event.
            if (!this.extensions.Contains(extension))
            {
                this.extensions.Add(extension);
            }
        }

        public void RemoveExtension(ILogSink extension)
        {
            if (extension == null)
            {
                throw new ArgumentNullException(nameof(extension));
            }

            this.extensions.Remove(extension);
        }

        public void Flush()
        {
            // Waits up to 2500 milliseconds for buffered appenders to flush.
            LogManager.Flush(2500);
        }
    }
}
