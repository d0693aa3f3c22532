using System;
using System.Linq.Expressions;

using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace CoreUtilities
{
    /// <summary>
    /// Marks a parameter whose value is checked against null.
    /// </summary>
    internal sealed class NotNullAttribute : System.Attribute
    {
    }

    /// <summary>
    /// A utility class for checking preconditions.
    /// </summary>
    internal static class Guard
    {
        #region Methods

        /// <summary>
        /// Checks that the <paramref name="paramValue"/> is between the <paramref name="min"/> and
        /// <paramref name="max"/> values inclusively.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is not between <paramref name="max"/>
        /// and <paramref name="min"/>.</exception>
        public static void RequireInRange(int paramValue, string paramName, int min, int max, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // Both bounds are inclusive; a min above max rejects every value.
            if (paramValue < min || paramValue > max)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValidRangeIsFromXToY.Format(min, max).ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that the <paramref name="paramValue"/> is between the <paramref name="min"/> and
        /// <paramref name="max"/> values inclusively.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is not between <paramref name="max"/>
        /// and <paramref name="min"/>.</exception>
        public static void RequireInRange(double paramValue, string paramName, double min, double max, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // A NaN value passes, since every comparison with NaN is false.
            if (paramValue < min || paramValue > max)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValidRangeIsFromXToY.Format(min, max).ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that the <paramref name="paramValue"/> is between the <paramref name="min"/> and
        /// <paramref name="max"/> values inclusively.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is not between <paramref name="max"/>
        /// and <paramref name="min"/>.</exception>
        public static void RequireInRange(float paramValue, string paramName, float min, float max, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // A NaN value passes, since every comparison with NaN is false.
            if (paramValue < min || paramValue > max)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValidRangeIsFromXToY.Format(min, max).ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that the <paramref name="paramValue"/> is between the <paramref name="min"/> and
        /// <paramref name="max"/> values inclusively.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is not between <paramref name="max"/>
        /// and <paramref name="min"/>.</exception>
        public static void RequireInRange(decimal paramValue, string paramName, decimal min, decimal max, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            if (paramValue < min || paramValue > max)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValidRangeIsFromXToY.Format(min, max).ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that <paramref name="paramValue"/> is not a negative value.
        /// </summary>
        /// <param name="paramValue">The param to check.</param>
        /// <param name="paramName">The name.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is a negative value.</exception>
        public static void RequireNonNegative(int paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            if (paramValue < 0)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValueShouldNotBeNegative.ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that <paramref name="paramValue"/> is not a negative value.
        /// </summary>
        /// <param name="paramValue">The param to check.</param>
        /// <param name="paramName">The name.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is a negative value.</exception>
        public static void RequireNonNegative(double paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // Negative zero and NaN both pass, since neither compares less than zero.
            if (paramValue < 0.0)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValueShouldNotBeNegative.ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that <paramref name="paramValue"/> is not a negative value.
        /// </summary>
        /// <param name="paramValue">The param to check.</param>
        /// <param name="paramName">The name.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is a negative value.</exception>
        public static void RequireNonNegative(float paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // Negative zero and NaN both pass, since neither compares less than zero.
            if (paramValue < 0f)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValueShouldNotBeNegative.ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that <paramref name="paramValue"/> is not a negative value.
        /// </summary>
        /// <param name="paramValue">The param to check.</param>
        /// <param name="paramName">The name.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.ValueOutOfRangeException">When <paramref name="paramValue"/> is a negative value.</exception>
        public static void RequireNonNegative(decimal paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            if (paramValue < decimal.Zero)
            {
                throw new Failures.ValueOutOfRangeException(paramName, Strings.StringValueShouldNotBeNegative.ToCurrentCulture(), faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that <paramref name="paramValue"/> is not a <see langword="null"/> reference.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.NullValueException">If <paramref name="paramValue"/> is a
        /// <see langword="null"/> reference.</exception>
        public static void RequireNotNull([NotNull] object paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // Value types are boxed on the way in and so always pass.
            if (paramValue == null)
            {
                throw new Failures.NullValueException(paramName, faultCode, faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        /// <summary>
        /// Checks that the <paramref name="paramValue"/> is not empty, white space or a <see langword="null"/>
        /// reference.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="faultDomain">The fault domain.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <exception cref="Failures.InvalidParameterException">If <paramref name="paramValue"/> is a
        /// <see langword="null"/> reference, empty or white space.</exception>
        public static void RequireNotEmpty([NotNull] string paramValue, string paramName, MeldaZa.CoreAssets.Infrastructure.Exceptions.Component faultDomain, string faultCode)
        {
            // White space alone counts as empty, so "  " is rejected as well as null and "".
            if (string.IsNullOrWhiteSpace(paramValue))
            {
                throw new Failures.InvalidParameterException(paramName, faultCode, Strings.StringValueShouldNotBeEmpty.ToCurrentCulture(), faultDomain, Failures.ErrorCode.InvalidArgument);
            }
        }

        #endregion
    }
}
