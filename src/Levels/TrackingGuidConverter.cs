/*
 * Writes the tracking GUID of the logged exception for the %tracking_guid pattern token.
 */
using System.IO;
using Failures;
using log4net.Core;
using log4net.Util;

namespace Levels
{
    internal sealed class TrackingGuidConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            if (writer != null && state != null)
            {
                var le = state as LoggingEvent;
                if (le != null)
                {
                    var exception = le.ExceptionObject as BaseException;
                    // For events with no exception, or an exception that is not a BaseException,
                    // nothing is written and the token stays empty.
                    if (le.ExceptionObject != null && exception != null)
                    {
                        writer.Write(exception.TrackingGuid);
                    }
                }
            }
        }
    }
}
