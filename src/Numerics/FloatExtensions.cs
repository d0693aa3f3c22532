using System;

namespace Numerics
{
    /// <summary>
    /// Floating point comparison utilities for a <see cref="float"/>.
    /// </summary>
    static class FloatExtensions
    {
        /// <summary>
        /// Defines how close two <see cref="float"/> values must be to each other to be considered equal.
        /// </summary>
        public const float NearZeroSingle = 0.0000000001f;

        /// <summary>
        /// Compares two floating point values and determines if their absolute difference
        /// is less than the specified <paramref name="epsilon"/>.
        /// </summary>
        /// <param name="a">The first float.</param>
        /// <param name="b">The second float.</param>
        /// <param name="epsilon">The epsilon.</param>
        public static bool IsNearEqual(this float a, float b, float epsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// Compares two floating point values and determines if their absolute difference
        /// is less than 1 times 10 to the negative power of the specified <paramref name="epsilonPower"/>.
        /// </summary>
        /// <param name="a">The first float.</param>
        /// <param name="b">The second float.</param>
        /// <param name="epsilonPower">The epsilon power.</param>
        public static bool IsNearEqual(this float a, float b, int epsilonPower)
        {
            return IsNearEqual(a, b, (float)Math.Pow(10, -epsilonPower));
        }

        /// <summary>
        /// Determines if this <see cref="float"/> is zero to within the specified
        /// absolute difference <paramref name="epsilon"/>.
        /// </summary>
        /// <param name="a">The float to check.</param>
        /// <param name="epsilon">The epsilon.</param>
        public static bool IsNearZero(this float a, float epsilon)
        {
            return Math.Abs(a) < epsilon;
        }

        /// <summary>
        /// Determines if this <see cref="float"/> is zero to within the specified absolute
        /// difference 1 times 10 to the negative power of the specified <paramref name="epsilonPower"/>.
        /// </summary>
        /// <param name="a">The float to check.</param>
        /// <param name="epsilonPower">The epsilon power.</param>
        public static bool IsNearZero(this float a, int epsilonPower)
        {
            return IsNearEqual(a, 0f, (float)Math.Pow(10, -epsilonPower));
        }
    }
}
