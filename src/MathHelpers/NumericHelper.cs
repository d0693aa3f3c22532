namespace MathHelpers
{
    /// <summary>
    /// Checks on computed numbers.
    /// </summary>
    internal static class NumericHelper
    {
        /// <summary>
        /// False for NaN and the infinities (for example a ratio divided by a zero width).
        /// </summary>
        public static bool IsValidNumber(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
