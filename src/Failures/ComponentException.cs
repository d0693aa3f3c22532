/*
 * Defines a sealed BaseException for component failures, where the caller chooses the severity and
 * error code and may add an inner exception.
 */
using MeldaZa.CoreAssets.Infrastructure.
    Exceptions;

namespace Failures
{
    internal sealed class ComponentException : BaseException
    {
        #region Constructors
        /// <summary>
        /// Delegates to the full constructor with a null inner exception.
        /// </summary>
        public ComponentException(string additionalInfo,
                                     string messageWithoutParameterInfo,
                                     Component component,
                                     ErrorCode severity,
                                     ErrorCode2 errorCode)
            : this(additionalInfo, messageWithoutParameterInfo, component, severity, errorCode, null)
        {
        }

        /// <summary>
        /// Passes every argument to BaseException in the order received. The first two are both
        /// strings, so swapping them at a call site still compiles.
        /// </summary>
        public ComponentException(string additionalInfo,
                                     string messageWithoutParameterInfo,
                                     Component component,
                                     ErrorCode severity,
                                     ErrorCode2 errorCode,
                                     System.Exception innerException)
            : base(additionalInfo, messageWithoutParameterInfo, component, severity, errorCode,
                   innerException)
        {
        }
        #endregion
    }
}
