/*
 * Groups tolerance settings for geometry work, including a NetTopologySuite fixed precision model
 * with scale 10000, which makes coordinates precise to steps of 0.0001.
 */
using NetTopologySuite.Geometries;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public sealed class PrecisionData
    {
        public double Epsilon { get; set; } = 1e-3;
        public double MinArea { get; set; } = 0.03;
        public double CoordinateSnap { get; set; } = 0.0015;
        public double DimensionThreshold { get; set; } = 1e-3;
        public int DimensionDecimalDigits { get; set; } = 4;

        public PrecisionModel PrecisionModel { get; set; } = new PrecisionModel(10000);
    }
}
