/*
 * Base exception for bad arguments. The reported message gets a localized invalid-parameter suffix
 * naming the argument, while the caller's own text stays available without that suffix.
 * NullValueException and ValueOutOfRangeException derive from it.
 */
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Failures
{
    internal class InvalidParameterException : BaseException
    {
        #region Constructors
        /// <summary>
        /// Takes additionalInfo before message, the reverse of the full overload, and swaps them
        /// back when forwarding. The error code is fixed to InvalidParameter.
        /// </summary>
        public InvalidParameterException(string argumentName,
                                        string additionalInfo,
                                        string message,
                                        Component component,
                                        ErrorCode severity)
            : this(argumentName, message, additionalInfo, component, severity, ErrorCode2.InvalidParameter)
        {
        }

        /// <summary>
        /// The suffix is formatted with the argument name first and then localized. Example:
        /// message "Bad width." with argumentName "width" yields "Bad width." directly followed by
        /// the invalid-parameter text formatted with "width".
        /// </summary>
        public InvalidParameterException(string argumentName,
                                        string message,
                                        string additionalInfo,
                                        Component component,
                                        ErrorCode severity,
                                        ErrorCode2 errorCode)
            : base(message + MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.Localize(MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.FormatString(MeldaZa.CoreAssets.Localizer.Strings.StringInvalidParameter, new object[] { argumentName }),
                                                                                                                       true),
                   additionalInfo, component, severity, errorCode)
        {
            // Holds only the caller's message, without the suffix that the base call appended.
            MessageWithoutParameterInfo = message;
        }
        #endregion

        #region Properties

        public string MessageWithoutParameterInfo { get; private set; }

        #endregion
    }
}
