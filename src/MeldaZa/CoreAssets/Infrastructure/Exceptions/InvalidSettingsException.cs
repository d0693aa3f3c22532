using System;
using Failures;

namespace MeldaZa.CoreAssets.Infrastructure.Exceptions
{
    /// <summary>
    /// A settings file or settings data that cannot be read or does not meet its schema.
    /// </summary>
    public sealed class InvalidSettingsException : BaseException
    {
        public InvalidSettingsException(string message, string trackingGuid, Component component, ErrorCode errorCode, ErrorCode2 errorCode2)
            : base(message, trackingGuid, component, errorCode, errorCode2)
        {
        }

        public InvalidSettingsException(string message, string trackingGuid, Component component, ErrorCode errorCode, ErrorCode2 errorCode2, Exception innerException)
            : base(message, trackingGuid, component, errorCode, errorCode2, innerException)
        {
        }
    }
}
