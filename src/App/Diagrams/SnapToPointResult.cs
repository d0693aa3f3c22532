using devDept.Geometry;

namespace App.Diagrams
{
    /// <summary>
    /// The point a cursor snapped to and the category it came from; Point is null when nothing was
    /// in reach.
    /// </summary>
    public sealed class SnapToPointResult
    {
        public SnapToPointResult(Point3D point, SnapMode mode)
        {
            Point = point;
            Mode = mode;
        }

        public Point3D Point { get; }

        public SnapMode Mode { get; }

        public bool SnappingPerformed => Point != null;
    }
}
