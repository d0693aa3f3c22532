/*
 * Rounds a double to a given count of significant digits. The static constructor fills a table of
 * decimal powers of ten. RoundSignificant uses that table to round in decimal when the scaled
 * value fits, and falls back to double arithmetic otherwise.
 */
namespace GeometryCalculations
{
    internal static class SignificantRounding
    {
        /// <summary>
        /// Index k holds 10^(k - 28) for k from 0 to 56, so index 28 is 1 and index 30 is 100.
        /// </summary>
        private static readonly decimal[] powersOfTen = new decimal[57];
        private const int MaxExponent = 28;

        static SignificantRounding()
        {
            powersOfTen[MaxExponent] = decimal.One;
            var num1 = decimal.One;
            var num2 = decimal.One;
            for (var index = 1; index <= MaxExponent; ++index)
            {
                num1 *= 10M;
                powersOfTen[index + MaxExponent] = num1;
                num2 /= 10M;
                powersOfTen[MaxExponent - index] = num2;
            }
        }

        public static double RoundSignificant(double d, int decimals)
        {
            // Zero, NaN and the infinities have no usable logarithm, so they are returned as
            // given.
            if (d == 0 || double.IsNaN(d) || double.IsInfinity(d))
            {
                return d;
            }

            // num1 is the count of digits before the decimal point. For 12345 with decimals 2:
            // log10 is about 4.09, so num1 is 5 and the scale is 10^5; 0.12345 rounds to 0.12,
            // giving 12000.
            var num1 = (int) System.Math.Floor(System.Math.Log10(System.Math.Abs(d))) + 1;
            // This check keeps the table index and the decimal scaling within decimal's 28-digit
            // range.
            if (num1 >= -MaxExponent + decimals && num1 <= MaxExponent - decimals)
            {
                var d1 = powersOfTen[num1 + MaxExponent];
                return (double) (d1 * decimal.Round((decimal) d / d1, decimals, System.MidpointRounding.AwayFromZero));
            }

            var num2 = System.Math.Pow(10.0, num1);
            // This path handles very large or very small magnitudes. Here Math.Round rounds
            // midpoints to even, unlike the decimal path, which rounds them away from zero.
            return num2 * System.Math.Round(d / num2, decimals);
        }
    }
}
