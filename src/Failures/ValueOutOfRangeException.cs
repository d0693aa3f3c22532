/*
 * Specializes InvalidParameterException for out-of-range arguments. It defaults the error code to
 * ValueOutOfRange and the message to the localized out-of-range text. The overloads chain from
 * fewer to more arguments and end in the base six-argument constructor, which appends the argument
 * suffix.
 */
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Localizer;

namespace Failures
{
    internal sealed class ValueOutOfRangeException : InvalidParameterException
    {
        #region Constructors
        public ValueOutOfRangeException(
            string argumentName,
            string additionalInfo,
            Component component,
            ErrorCode severity)
            : this(argumentName, additionalInfo, component, severity, ErrorCode2.ValueOutOfRange)
        {
        }

        /// <summary>
        /// The only overload that also fixes severity, to
        /// MayEffectSomePartiallyPictureIncludingPrint. It serves callers that pass just the name,
        /// info and component.
        /// </summary>
        public ValueOutOfRangeException(
            string argumentName,
            string additionalInfo,
            Component component)
            : this(argumentName, additionalInfo, component, ErrorCode.MayEffectSomePartiallyPictureIncludingPrint,
                   ErrorCode2.ValueOutOfRange)
        {
        }

        public ValueOutOfRangeException(
            string argumentName,
            string message,
            string additionalInfo,
            Component component,
            ErrorCode severity)
            : this(argumentName, message, additionalInfo, component, severity,
                   ErrorCode2.ValueOutOfRange)
        {
        }

        /// <summary>
        /// Reached by the shorter overloads that omit a message. The out-of-range text is localized
        /// here, before the base appends the argument suffix.
        /// </summary>
        public ValueOutOfRangeException(
            string argumentName,
            string additionalInfo,
            Component component,
            ErrorCode severity,
            ErrorCode2 errorCode)
            : base(argumentName, MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.Localize(Strings.StringValueIsOutOfRange, true),
                   additionalInfo, component,
                   severity, errorCode)
        {
        }

        public ValueOutOfRangeException(
            string argumentName,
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
