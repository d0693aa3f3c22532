using System;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Failures
{
    /// <summary>
    /// Base of the program's own exceptions: the message, the tracking guid naming the place that
    /// threw, the component and the two codes.
    /// </summary>
    public abstract class BaseException : Exception
    {
        protected BaseException(string message, string trackingGuid, Component component, ErrorCode errorCode, ErrorCode2 errorCode2)
            : this(message, trackingGuid, component, errorCode, errorCode2, null)
        {
        }

        protected BaseException(string message, string trackingGuid, Component component, ErrorCode errorCode, ErrorCode2 errorCode2, Exception innerException)
            : base(message, innerException)
        {
            TrackingGuid = trackingGuid;
            Component = component;
            ErrorCode = errorCode;
            ErrorCode2 = errorCode2;
        }

        public string TrackingGuid { get; private set; }

        public Component Component { get; private set; }

        public ErrorCode ErrorCode { get; private set; }

        public ErrorCode2 ErrorCode2 { get; private set; }
    }
}
