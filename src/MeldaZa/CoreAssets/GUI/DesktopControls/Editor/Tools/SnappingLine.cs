/*
 * A plain mutable pair of 3D points, start and end, with no behaviour.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools
{
    using devDept.Geometry;

    public class SnappingLine
    {
        public Point3D StartPoint { get; set; }

        public Point3D EndPoint { get; set; }
    }
}
