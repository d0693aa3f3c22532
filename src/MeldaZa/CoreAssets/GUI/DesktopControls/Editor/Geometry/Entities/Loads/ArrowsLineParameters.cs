/*
 * Settings for placing arrows along the segment from StartPoint to EndPoint. There is no Clone,
 * and the Point3D properties hold references, so any code that reuses these points shares the same
 * objects.
 */
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads
{
    public sealed class ArrowsLineParameters
    {
        public int MaxArrowsCount { get; set; }
        public Point3D StartPoint { get; set; }
        public Point3D EndPoint { get; set; }
        public double ScreenToWorld { get; set; }
        public double Scale { get; set; }
        public double SpacingFactor { get; set; }
        public double HeightFactor { get; set; }
    }
}
