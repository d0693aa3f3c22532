/*
 * Holds a triangle as three WPF 3D points that share one Z value, the offset, so the triangle lies
 * flat in a plane parallel to XY. It can be built from 2D points or from devDept geometry
 * vertices, and only X and Y are taken from the inputs.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct SystemTriangleData
    {
        public SystemTriangleData(Point point1, Point point2, Point point3, double offset)
            : this()
        {
            // For example, point (2, 5) with offset 0.5 becomes (2, 5, 0.5).
            Point1 = new Point3D(point1.X, point1.Y, offset);
            Point2 = new Point3D(point2.X, point2.Y, offset);
            Point3 = new Point3D(point3.X, point3.Y, offset);
        }

        internal SystemTriangleData(devDept.Geometry.Point3D vertex1, devDept.Geometry.Point3D vertex2, devDept.Geometry.Point3D vertex3, double offset)
            : this()
        {
            // Any Z on the incoming vertices is discarded in favour of offset.
            Point1 = new Point3D(vertex1.X, vertex1.Y, offset);
            Point2 = new Point3D(vertex2.X, vertex2.Y, offset);
            Point3 = new Point3D(vertex3.X, vertex3.Y, offset);
        }

        public Point3D Point1 { get; set; }

        public Point3D Point2 { get; set; }

        public Point3D Point3 { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IList<Point3D> GetPoints()
        {
            // Builds a new list on each call, ordered Point1, Point2, Point3, so editing it leaves
            // the struct unchanged.
            return new List<Point3D>(3) { Point1, Point2, Point3 };
        }
    }
}
