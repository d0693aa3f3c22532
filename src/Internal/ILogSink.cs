/*
 * Log sink contract whose Write takes the message by ref and returns a LogAction.
 */
using System;

using MeldaZa.CoreAssets.Logger;

namespace Internal
{
    public interface ILogSink
    {
        LogAction Write(LoggingLevel level, ref string message, Exception exception);
    }
}
