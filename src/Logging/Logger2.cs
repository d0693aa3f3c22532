namespace Logging
{
    /// <summary>
    /// A shared logger that delegates every message to a logger created for the current log level.
    /// </summary>
    /// <seealso cref="ILogger2" />
    internal sealed class Logger2 : ILogger2
    {
        private static ILogger2 instance = null;
        private static ILogger2 innerLogger;
        private static LogLevel logLevel = LogLevel.Debug;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Prevents a default instance of the <see cref="Logger2"/> class from being created.
        /// </summary>
        private Logger2()
        {
            // innerLogger is static, so constructing any instance replaces the logger used by all
            // existing instances.
            innerLogger = LoggerFactory.Create(logLevel);
        }

        /// <summary>
        /// Gets the root <see cref="ILogger2"/> instance.
        /// </summary>
        public static ILogger2 Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new Logger2();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        /// <value>
        /// The log level.
        /// </value>
        public static LogLevel LogLevel
        {
            get { return logLevel; }
            set
            {
                lock (syncRoot)
                {
                    // Rebuilds only on a real change, so setting the same level keeps the current
                    // inner logger.
                    if (value != logLevel)
                    {
                        logLevel = value;
                        instance = new Logger2();
                    }
                }
            }
        }

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WriteDebug(string message)
        {
            // Reads innerLogger without the lock, so a call racing a level change can use either
            // the old or the new logger.
            innerLogger.WriteDebug(message);
        }

        /// <summary>
        /// Logs an information message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WriteInfo(string message)
        {
            innerLogger.WriteInfo(message);
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WriteError(string message)
        {
            innerLogger.WriteError(message);
        }
    }
}
