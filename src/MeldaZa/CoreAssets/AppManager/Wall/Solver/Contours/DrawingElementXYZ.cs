/*
 * Describes a drawing element that holds one displacement vector for each point, and can write its
 * outline as a SQL Server geometry query. DrawingElementBase supplies the id, color and point
 * array.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using devDept.Geometry;
using Codes;


namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
	public sealed class DrawingElementXYZ : DrawingElementBase
	{
		/// <summary>
		/// PointValues is sized to the point count, and its entries stay unset until a caller fills
		/// them, as AddTriangle does.
		/// </summary>
		public DrawingElementXYZ(params Point3D[] points)
		{
			Points = points;
			PointValues = new devDept.Geometry.Vector3D[Points.Length];
		}
		/// <summary>
		/// Leaves Points and PointValues unset, so the caller must assign both, as
		/// CreateDrawingElement does.
		/// </summary>
		public DrawingElementXYZ()
		{
		}
		public devDept.Geometry.Vector3D[] PointValues { get; internal set; }
		/// <summary>
		/// Closes the ring by repeating the first point when the last one differs, and writes only
		/// X and Y with invariant culture. For example, (0,0), (1,0), (0,1) gives POLYGON ((0 0, 1
		/// 0, 0 1, 0 0)). An empty Points array gives POLYGON (()).
		/// </summary>
		public string ToWktPolygon()
        {
            var points = new List<Point3D>(Points);
            if (points.Count > 0 && points[0] != points.Last())
            {
                points.Add(points[0]);
            }
            string polygon = "POLYGON ((" + string.Join(", ", points.Select(p => p.X.ToString(CultureInfo.InvariantCulture) + " " + p.Y.ToString(CultureInfo.InvariantCulture))) + "))";
            return "select geometry::STGeomFromText('" + polygon + "', 4326)";
        }
    }
}
namespace Codes
{
    public class DrawingElementBase
    {
        public int Id { get; set; }
        public Color Color { get; set; }
        public Point3D[] Points { get; internal set; }
    }
}
