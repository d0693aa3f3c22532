/*
 * Specializes InvalidParameterException for null arguments. It defaults the error code to
 * ValueNull and, when no message is given, uses the localized should-not-be-null text. Each
 * shorter overload fills in one missing piece and chains to a longer one, so every path ends in
 * the base six-argument constructor that appends the argument suffix.
 */
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Failures
{
    internal sealed class NullValueException : InvalidParameterException
    {
        #region Constructors
        /// <summary>
        /// Chains to the overload that supplies the default message.
        /// </summary>
        public NullValueException(string argumentName,
                                       string additionalInfo,
                                       Component component,
                                       ErrorCode severity)
            : this(argumentName, additionalInfo, component, severity, ErrorCode2.ValueNull)
        {
        }

        /// <summary>
        /// Has the same length as the next overload. Overload resolution tells them apart because
        /// this one's third argument is a string, while the other's is a Component.
        /// </summary>
        public NullValueException(string argumentName,
                                       string message,
                                       string additionalInfo,
                                       Component component,
                                       ErrorCode severity)
            : this(argumentName, message, additionalInfo, component, severity, ErrorCode2.ValueNull)
        {
        }

        /// <summary>
        /// Localizes the should-not-be-null text as the message, before the base appends the
        /// argument suffix.
        /// </summary>
        public NullValueException(string argumentName,
                                    string additionalInfo,
                                    Component component,
                                    ErrorCode severity,
                                    ErrorCode2 errorCode)
            : base(argumentName, MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.Localize(MeldaZa.CoreAssets.Localizer.Strings.StringValueShouldNotBeNull, true), additionalInfo,
                   component,
                   severity, errorCode)
        {
        }

        public NullValueException(string argumentName,
                                       string message,
                                       string additionalInfo,
                                       Component component,
                                       ErrorCode severity,
                                       ErrorCode2 errorCode)
            : base(argumentName, message, additionalInfo, component, severity, errorCode)
        {
        }
        #endregion
    }
}
