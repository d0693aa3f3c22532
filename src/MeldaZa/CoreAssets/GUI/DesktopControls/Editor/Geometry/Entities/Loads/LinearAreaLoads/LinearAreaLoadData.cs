/*
 * Holds a Y range and the Wx, Wy, Wz values at its bottom and top edges, which
 * LinearAreaLoadCalculator interpolates between.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    /// <summary>
    /// Data for linear area load calculation.
    /// </summary>
    public sealed class LinearAreaLoadData
    {
        /// <summary>
        /// TopY must differ from BottomY, since the calculator divides by their difference.
        /// </summary>
        public double TopY { get; set; }
        public double BottomY { get; set; }
        public double TopWx { get; set; }
        public double TopWy { get; set; }
        public double TopWz { get; set; }
        public double BottomWx { get; set; }
        public double BottomWy { get; set; }
        public double BottomWz { get; set; }
    }
}
