/*
 * Maps values linearly from one interval onto another, using a scale computed once at
 * construction. A second helper takes the minimum of three or four doubles.
 */
namespace MeldaZa.CoreAssets.Geometry.Helpers
{

    public sealed class IntervalProjection
    {
        private readonly double oldMin;
        private readonly double newMin;
        private readonly double newMax;
        private readonly double oldRange;
        private readonly double newRange;
        private readonly double scale;

        public IntervalProjection(double oldMin, double oldMax, double newMin, double newMax)
        {
            this.oldMin = oldMin;
            this.newMin = newMin;
            this.newMax = newMax;
            oldRange = oldMax - oldMin;
            newRange = newMax - newMin;
            // The scale is computed even for an empty old range, where it is infinite or NaN;
            // Project handles that case before using it.
            scale = this.NewRange / this.OldRange;
        }

        public double OldRange => oldRange;

        public double NewRange => newRange;

        public double Scale => scale;

        public double Project(double value)
        {
            // When the old range is degenerate (width under 1e-9), every input maps to newMax.
            if (System.Math.Abs(this.OldRange) < 1e-09)
                return newMax;
            // The result is not clamped, so inputs outside the old interval extrapolate. For
            // example, old [0,10] to new [100,200] maps 5 to 150 and 20 to 300.
            return ((value - oldMin) * Scale) + newMin;
        }
    }
}
namespace GeometryCalculations
{
    internal static class MinHelper
    {
        public static double MinOfThree(double a, double b, double c)
        {
            // Math.Min returns NaN when either argument is NaN, so one NaN makes the result NaN.
            return System.Math.Min(System.Math.Min(a, b), c);
        }

        public static double MinOfFour(double a, double b, double c, double d)
        {
            return System.Math.Min(MinOfThree(a, b, c), d);
        }
    }
}
