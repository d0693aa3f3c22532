/*
 * A logger that writes every entry straight to the file at LogsPath combined with FileName, for
 * any level, and keeps no appenders. Each call opens the file in append mode, writes one formatted
 * entry and closes the file. Any failure, including unset path values, is caught and written to
 * the console instead of being thrown. The path properties are static and shared by all instances,
 * so entries written before they are set go to the console as failures.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Failures;
using Internal;

namespace MeldaZa.CoreAssets.Logger.Logging
{
    /// <summary>
    /// Fallback logger appending every entry to a file.
    /// </summary>
    public sealed class LastChanceLogger : ILogger
    {
        /// <summary>
        /// ExecutionAndPublication creates exactly one shared instance even when threads race on
        /// first access. Other code can still construct its own logger with new, as LogService
        /// does.
        /// </summary>
        private static readonly Lazy<LastChanceLogger> s_instance =
            new Lazy<LastChanceLogger>(() => new LastChanceLogger(), LazyThreadSafetyMode.ExecutionAndPublication);

        private static string s_logsPath;
        private static string s_fileName;

        public static ILogger Instance
        {
            get { return s_instance.Value; }
        }

        public static string DefaultDateTimeFormat
        {
            get { return "yyyy-MM-dd HH:mm:ss"; }
        }

        public static string LogsPath
        {
            get { return s_logsPath; }
            set { s_logsPath = value; }
        }

        public static string FileName
        {
            get { return s_fileName; }
            set { s_fileName = value; }
        }

        public void Log(LoggingLevel level, Func<string> messageFactory, Exception exception)
        {
            WriteEntry(level.ToString(), messageFactory, exception);
        }

        public void Log(LoggingLevel level, Func<string> messageFactory)
        {
            WriteEntry(level.ToString(), messageFactory, null);
        }

        public void Log(LoggingLevel level, Exception exception)
        {
            // The formatted exception becomes the message, and the exception's own text is
            // appended again after it.
            WriteEntry(level.ToString(), () => ExceptionFormatter.GenerateFormattedString(exception), exception);
        }

        public bool IsEnabled(LoggingLevel level)
        {
            return true;
        }

        public void AddAppender(ILogSink appender)
        {
        }

        public void RemoveAppender(ILogSink appender)
        {
        }

        private void WriteEntry(string level, Func<string> messageFactory, Exception exception)
        {
            try
            {
                string applicationName = Assembly.GetEntryAssembly().GetName().Name;
                string timestamp = DateTime.Now.ToString(DefaultDateTimeFormat);
                string exceptionText = exception == null
                    ? string.Empty
                    : " - " + Environment.NewLine + exception.ToString();
                string message = messageFactory != null ? messageFactory() : string.Empty;
                // The entry reads "timestamp - app - Warning - message - ", with the exception
                // text on the next line. Without an exception, the entry ends with " - " and
                // nothing after it.
                string entry = timestamp + " - " + applicationName + " - " + level + " - " + message + " - " + exceptionText + Environment.NewLine;

                // FileShare.Read lets other processes read the file while it is open. A competing
                // writer makes the open fail with an IOException, which the catch below handles.
                using (var stream = new FileStream(Path.Combine(LogsPath, FileName), FileMode.Append, FileAccess.Write, FileShare.Read))
                using (var writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    // The blank line before each entry, together with the entry's own trailing
                    // newline, separates entries in the file.
                    writer.WriteLine();
                    writer.WriteLine(entry);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to write logs." + Environment.NewLine + ExceptionFormatter.GenerateFormattedString(ex));
            }
        }
    }
}
