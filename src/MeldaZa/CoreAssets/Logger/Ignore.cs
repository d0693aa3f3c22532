namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Runs an action whose failure does not matter: an exception of the given type is caught and,
    /// when a logger is given, logged as a warning.
    /// </summary>
    public static class Ignore
    {
        public static void Exceptions<TException>(System.Action action, ILogger logger)
            where TException : System.Exception
        {
            try
            {
                action();
            }
            catch (TException exception)
            {
                logger?.Log(LoggingLevel.Warning, exception);
            }
        }

        public static void Run<TException>(System.Action action, ILogger logger)
            where TException : System.Exception
        {
            Exceptions<TException>(action, logger);
        }

        public static void Action<TException>(System.Action action, ILogger logger)
            where TException : System.Exception
        {
            Exceptions<TException>(action, logger);
        }

        public static void IgnoreExceptionsDo<TException>(System.Action action, ILogger logger)
            where TException : System.Exception
        {
            Exceptions<TException>(action, logger);
        }

        /// <summary>
        /// Any exception is caught; it is logged only when a logger is given.
        /// </summary>
        public static void Exception(System.Action action, ILogger logger = null)
        {
            Exceptions<System.Exception>(action, logger);
        }
    }
}
