/*
 * Defines the exception raised for storage failures; both constructors end in BaseException's
 * six-argument constructor.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace StorageAccess
{
    internal sealed class StorageException : BaseException
    {
        /// <summary>
        /// Chains to the full constructor with a null inner exception, so all construction goes
        /// through one path.
        /// </summary>
        public StorageException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode)
            : this(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, null)
        {
        }

        public StorageException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, innerException)
        {
        }
    }
}
