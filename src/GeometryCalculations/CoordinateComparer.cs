namespace GeometryCalculations
{
    using System;

    /// <summary>
    /// Compares coordinates and lengths with the geometry tolerance (six decimal places).
    /// </summary>
    public static class CoordinateComparer
    {
        public const int DecimalDigits = 6;

        /// <summary>
        /// The coordinate tolerance, 10^-DecimalDigits.
        /// </summary>
        public const double Tolerance = 1e-6;

        /// <summary>
        /// The tolerance of the tight (double-epsilon) checks.
        /// </summary>
        public const double DoubleEpsilon = 1e-10;

        /// <summary>
        /// Zero within the tight tolerance.
        /// </summary>
        public static bool EqualsZeroWithinDoubleEpsilon(double value) => Math.Abs(value) < DoubleEpsilon;

        /// <summary>
        /// Zero within the coordinate tolerance.
        /// </summary>
        public static bool EqualsZero(double value) => Math.Abs(value) < Tolerance;

        public static bool AreEqual(double value1, double value2) => Math.Abs(value1 - value2) < Tolerance;

        public static bool AreDoublesEqual(double value1, double value2) => AreEqual(value1, value2);

        public static bool DoubleEquals(double value1, double value2) => AreEqual(value1, value2);

        public static bool BasicallyEquals(double value1, double value2) => AreEqual(value1, value2);

        public static bool IsAboveTolerance(double value) => value > Tolerance;

        /// <summary>
        /// Less by more than the tolerance.
        /// </summary>
        public static bool IsLess(double value1, double value2) => value1 < value2 && !AreEqual(value1, value2);

        public static double Round(double value) => Math.Round(value, DecimalDigits);
    }
}
