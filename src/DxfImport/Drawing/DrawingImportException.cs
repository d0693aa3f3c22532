/*
 * Exception for an outside drawing that fails to import, passing its message, tracking id,
 * component, error codes and inner exception on to BaseException.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace DxfImport.Drawing
{
    /// <summary>
    /// Raised when an outside drawing file cannot be imported.
    /// </summary>
    internal sealed class DrawingImportException : BaseException
    {
        public DrawingImportException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, ErrorCode2 exceptionCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, exceptionCode, innerException)
        {
        }

        /// <summary>
        /// Shorter form for when no second error code applies; it passes ErrorCode2.None in its
        /// place.
        /// </summary>
        public DrawingImportException(string message, string trackingGuid, Component componentCode, ErrorCode exceptionTypeCode, Exception innerException)
            : base(message, trackingGuid, componentCode, exceptionTypeCode, ErrorCode2.None, innerException)
        {
        }
    }
}
