/*
 * Holds an origin point and a list of polylines. Both constructors copy the incoming sequence into
 * a new list, but the point arrays themselves are shared, and the single-argument form puts the
 * origin at 0, 0, 0.
 */
using devDept.Geometry;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities
{
    public sealed class InvariantScreenSizeGeometry
    {
        public InvariantScreenSizeGeometry(Point3D origin, IEnumerable<Point3D[]> geometry)
        {
            Origin = origin;
            Geometry = new List<Point3D[]>();
            Geometry.AddRange(geometry);
        }

        public InvariantScreenSizeGeometry(IEnumerable<Point3D[]> geometry)
        {
            Origin = new Point3D(0, 0, 0);
            Geometry = new List<Point3D[]>();
            Geometry.AddRange(geometry);
        }

        public Point3D Origin { get; }
        public List<Point3D[]> Geometry { get; }
    }
}
