using System.Collections.Generic;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// A polyline drawn over the mesh: a separator between cells or a plate outline.
    /// </summary>
    public sealed class InnerLine
    {
        public InnerLine()
        {
        }

        public InnerLine(IEnumerable<Point3D> points)
        {
            Points.AddRange(points);
        }

        public List<Point3D> Points { get; } = new List<Point3D>();
    }
}
