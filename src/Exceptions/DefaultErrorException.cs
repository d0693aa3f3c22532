/*
 * Defines an error exception built on BaseException; each constructor passes the message, tracking
 * GUID, component and error type straight to the base. Overloads that take no ErrorCode2 fill in
 * ErrorCode2.UnexpectedException, so callers pick a specific code only when they have one.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Exceptions
{
    internal sealed class DefaultErrorException : BaseException
    {
        /// <summary>
        /// Should only be used to create a root exception
        /// </summary>       
        public DefaultErrorException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, ErrorCode2.UnexpectedException)
        {
        }

        /// <summary>
        /// Passes the caller's ErrorCode2 through unchanged, with no inner exception.
        /// </summary>
        public DefaultErrorException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode)
        {
        }

        /// <summary>
        /// Wraps a caught exception and keeps it as the inner exception for the log.
        /// </summary>
        public DefaultErrorException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, innerException)
        {
        }

        /// <summary>
        /// Wraps a caught exception and uses the UnexpectedException default code.
        /// </summary>
        public DefaultErrorException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, ErrorCode2.UnexpectedException, innerException)
        {
        }
    }
}
