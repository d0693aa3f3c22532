using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    /// <summary>
    /// This exception is thrown by an implementation of the <see cref="ILayoutPersister"/> interface
    /// to differentiate normal file IO errors from exceptions which are more application logic-specific.
    /// </summary>
    public sealed class LayoutException : BaseException
    {        
        /// <summary>
        /// Same as the full constructor with no inner exception.
        /// </summary>
        public LayoutException(string message, string trackingGuid, Component throwingComponent, ErrorCode errorType, ErrorCode2 errorNumber) :
            this(message, trackingGuid, throwingComponent, errorType, errorNumber, null)
        {
        }

        /// <summary>
        /// All arguments pass unchanged to BaseException; pass the underlying error as
        /// innerException so its cause stays attached.
        /// </summary>
        public LayoutException(string message, string trackingGuid, Component throwingComponent, ErrorCode errorType, ErrorCode2 errorNumber, Exception innerException) : 
            base(message, trackingGuid, throwingComponent, errorType, errorNumber, innerException)
        { 
        }
    }
}
