using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using DrawingColor = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Geometry and colour helpers for Eyeshot entities.
    /// </summary>
    public static class EyeshotHelper
    {
        /// <summary>The WPF colour as a System.Drawing colour.</summary>
        public static DrawingColor Convert(this MediaColor color) => DrawingColor.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>The WPF colour as a System.Drawing colour with the given alpha.</summary>
        public static DrawingColor ConvertWithAlpha(MediaColor color, byte alpha) => DrawingColor.FromArgb(alpha, color.R, color.G, color.B);

        /// <summary>Copies of the points.</summary>
        public static Point3D[] Clone(IEnumerable<Point3D> points) => points.Select(p => (Point3D)p.Clone()).ToArray();

        /// <summary>Whether both lists hold the same points in the same order (null equals only null).</summary>
        public static bool AreEqual(IList<Point3D> first, IList<Point3D> second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            return first.Count == second.Count && first.Zip(second, (a, b) => a == b).All(equal => equal);
        }

        /// <summary>The point turned about the centre by the angle in degrees (in the XY plane).</summary>
        public static Point3D Rotate(Point3D point, Point3D center, double angleDeg)
        {
            double angle = angleDeg * Math.PI / 180.0;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double dx = point.X - center.X, dy = point.Y - center.Y;
            return new Point3D(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos, point.Z);
        }

        /// <summary>The XY direction turned a quarter turn clockwise.</summary>
        public static Vector3D PerpendicularClockwise(Vector3D direction) => new Vector3D(direction.Y, -direction.X, direction.Z);

        /// <summary>
        /// The vertices of a regular polygon approximating a circle, counter-clockwise from the start
        /// angle (radians). With <paramref name="backIsAFace"/> the first vertex is repeated at the end
        /// (a closed outline); with <paramref name="useEqualArea"/> the polygon has the circle's area.
        /// </summary>
        public static List<Point3D> ConstructRegularPolygon(Point3D center, double radius, int count, double startAngle = 0,
            bool backIsAFace = false, bool useEqualArea = false)
        {
            double step = 2 * Math.PI / count;
            double r = useEqualArea ? radius * Math.Sqrt(step / Math.Sin(step)) : radius;
            var points = new List<Point3D>(count + 1);
            for (int i = 0; i < count; i++)
            {
                double angle = startAngle + i * step;
                points.Add(new Point3D(center.X + r * Math.Cos(angle), center.Y + r * Math.Sin(angle), center.Z));
            }

            if (backIsAFace && count > 0)
            {
                points.Add((Point3D)points[0].Clone());
            }

            return points;
        }
    }
}
