/*
 * Defines a warning exception built on BaseException; each constructor forwards its arguments to
 * the base. Overloads that take no ErrorCode2 fill in ErrorCode2.GenericException rather than the
 * UnexpectedException used by the error exception.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Exceptions
{
    internal sealed class DefaultWarningException : BaseException
    {
        /// <summary>
        /// Should be used to create the root exception only
        /// </summary>
        public DefaultWarningException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, ErrorCode2.GenericException)
        {
        }

        /// <summary>
        /// Forwards the caller's ErrorCode2 with no inner exception.
        /// </summary>
        public DefaultWarningException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode)
        {
        }

        /// <summary>
        /// Keeps the caught exception as the inner exception alongside the chosen code.
        /// </summary>
        public DefaultWarningException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, innerException)
        {
        }

        /// <summary>
        /// Wraps a caught exception and uses the GenericException default code.
        /// </summary>
        public DefaultWarningException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, ErrorCode2.GenericException, innerException)
        {
        }
    }
}
