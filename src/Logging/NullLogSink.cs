/*
 * A log sink that discards every message. Write always returns LogAction.None and leaves the
 * message unchanged.
 */
using MeldaZa.CoreAssets.Logger;
using EditorSupport;
using Internal;

namespace Logging
{
    internal sealed class NullLogSink: LoggerBase,
        ILogSink
    {
        private readonly IWallProjectContext project;

        public NullLogSink( IWallProjectContext project ) {
            this.project = project;
        }

        public LogAction Write( LoggingLevel loggingLevel, ref string message, System.Exception exc ) {

            return LogAction.None;
        }
    }
}
