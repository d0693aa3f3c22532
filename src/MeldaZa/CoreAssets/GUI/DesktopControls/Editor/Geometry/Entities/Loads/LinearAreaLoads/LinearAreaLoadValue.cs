/*
 * Holds one set of Wx, Wy and Wz load components, such as a computed largest magnitude.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    public sealed class LinearAreaLoadValue
    {
        public double Wx { get; set; }

        public double Wy { get; set; }

        public double Wz { get; set; }
    }
}
