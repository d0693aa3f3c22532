using System;

namespace Numerics
{
    /// <summary>
    /// Floating point comparison utilities for a <see cref="double"/>.
    /// </summary>
    internal static class DoubleExtensions
    {
        /// <summary>
        /// Defines how close two <see cref="double"/> values must be to each other to be considered equal.
        /// </summary>
        public const double NearZeroDouble = 0.0000000001;

        /// <summary>
        /// Compares two floating point values and determines if their absolute difference
        /// is less than the specified <paramref name="epsilon"/>.
        /// </summary>
        /// <param name="a">The first double.</param>
        /// <param name="b">The second double.</param>
        /// <param name="epsilon">The epsilon.</param>
        public static bool IsNearEqual(this double a, double b, double epsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// Compares two floating point values and determines if their absolute difference is
        /// less than 1 times 10 to the negative power of the specified <paramref name="epsilonPower"/>.
        /// </summary>
        /// <param name="a">The first double.</param>
        /// <param name="b">The second double.</param>
        /// <param name="epsilonPower">The epsilon power.</param>
        public static bool IsNearEqual(this double a, double b, int epsilonPower)
        {
            return IsNearEqual(a, b, Math.Pow(10, -epsilonPower));
        }

        /// <summary>
        /// Determines if this <see cref="double"/> is zero to within the specified
        /// absolute difference <paramref name="epsilon"/>.
        /// </summary>
        /// <param name="a">The double to check.</param>
        /// <param name="epsilon">The epsilon.</param>
        public static bool IsNearZero(this double a, double epsilon)
        {
            return Math.Abs(a) < epsilon;
        }

        /// <summary>
        /// Determines if this <see cref="double"/> is zero to within the specified absolute difference
        /// 1 times 10 to the negative power of the specified <paramref name="epsilonPower"/>.
        /// </summary>
        /// <param name="a">The double to check.</param>
        /// <param name="epsilonPower">The epsilon power.</param>
        public static bool IsNearZero(this double a, int epsilonPower)
        {
            return IsNearEqual(a, 0, Math.Pow(10, -epsilonPower));
        }
    }
}
