namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    /// <summary>
    /// Calculates linear area load values at a specific Y position.
    /// </summary>
    public sealed class LinearAreaLoadCalculator
    {
        /// <summary>
        /// Interpolates the Wx, Wy, Wz values at the given Y position.
        /// </summary>
        public LinearAreaLoadValue Calculate(LinearAreaLoadData assignment, double yPosition)
        {
            double wx = Interpolate(assignment.BottomWx, assignment.TopWx, assignment.BottomY, assignment.TopY, yPosition);
            double wy = Interpolate(assignment.BottomWy, assignment.TopWy, assignment.BottomY, assignment.TopY, yPosition);
            double wz = Interpolate(assignment.BottomWz, assignment.TopWz, assignment.BottomY, assignment.TopY, yPosition);

            return new LinearAreaLoadValue { Wx = wx, Wy = wy, Wz = wz };
        }

        /// <summary>
        /// Finds the Y position where the linearly varying Wz equals zero.
        /// </summary>
        public double FindYLocationOfZeroWzValue(LinearAreaLoadData assignment)
        {
            double bWz = assignment.BottomWz;
            double tWz = assignment.TopWz;
            double bY = assignment.BottomY;

            // Root of the linear Wz profile. E.g. BottomY 0, TopY 10, BottomWz -2, TopWz 3 gives
            // 10 * 2 / 5 + 0 = 4. Equal top and bottom Wz divides by zero.
            return (assignment.TopY - bY) * -bWz / (tWz - bWz) + bY;
        }

        private static double Interpolate(double bottomValue, double topValue, double bottomY, double topY, double currentY)
        {
            // Values beyond TopY or below BottomY are extrapolated, not clamped. Equal TopY and
            // BottomY divides by zero, giving infinity or NaN.
            return bottomValue + (topValue - bottomValue) / (topY - bottomY) * (currentY - bottomY);
        }
    }
}
