/*
 * Defines the exception raised while reading archives; both constructors forward every argument to
 * BaseException. Callers always supply an ErrorCode2, since neither overload fills in a default.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Serialization
{
    internal sealed class ArchiveException : BaseException
    {
        public ArchiveException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as the inner exception.
        /// </summary>
        public ArchiveException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, innerException)
        {
        }
    }
}
