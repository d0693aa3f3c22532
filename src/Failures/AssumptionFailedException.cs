/*
 * Provides a null check that throws a localized AssumptionFailedException, along with that
 * exception type. The exception always reports severity Identifiable and error code Assumption to
 * BaseException. Callers pass a parameter name and extra info, and the name is formatted into the
 * message.
 */
using System.Diagnostics.CodeAnalysis;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Localizer;

namespace Failures
{
    internal static class NullCheckExtensions
    {
        #region Members

        /// <summary>
        /// Works on any object through extension syntax. A boxed non-nullable value type is never
        /// null, so value types never throw here.
        /// </summary>
        public static void ThrowIfNull([CoreUtilities.NotNull] this System.Object checkValue,
                                           string name,
                                           string additionalInfo,
                                           Component component)
        {
            if (checkValue == null)
            {
                // The message is the localized assumption-failed text, followed directly by the
                // cannot-be-null text formatted with the value's name. additionalInfo and
                // component pass to the exception unchanged.
                throw new AssumptionFailedException(
                    MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.Localize(Strings.StringAssumptionFailed,
                                                                                              true) +
                    MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.FormatString(Strings.StringTheValueXCannotBeNull, new object[] { name }),
                    additionalInfo, component);
            }
        }

        #endregion
    }

    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    internal sealed class AssumptionFailedException : BaseException
    {
        #region Constructors
        public AssumptionFailedException(
            string message,
            string additionalInfo,
            Component component)
            : base(message, additionalInfo, component,
                   ErrorCode.Identifiable,
                   ErrorCode2.Assumption)
        {
        }
        #endregion
    }
}
