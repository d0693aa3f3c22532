namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    /// <summary>
    /// A closed outline given by its vertices in drawing order.
    /// </summary>
    public sealed class EyeshotPolygon
    {
        public EyeshotPolygon(IEnumerable<Point3D> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            this.Points = points.ToList();
        }

        public IList<Point3D> Points { get; }
    }
}
