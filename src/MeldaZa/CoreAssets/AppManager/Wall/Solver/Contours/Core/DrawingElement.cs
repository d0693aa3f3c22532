/*
 * Holds a legend row type and a polygon element that carries one value and one displacement slot
 * per vertex. The polygon can render its outline as a SQL Server geometry query.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using Codes;
using devDept.Geometry;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core
{
    public sealed class ContourLegendItem
    {
        public Color Color { get; set; }
        public string MinText { get; set; }
        public string MaxText { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }

    #region DrawingElement

    public sealed class DrawingElement : DrawingElementBase
    {
        /// <summary>
        /// Converts each 2D point with the two-argument Point3D constructor. PointValues and
        /// DisplacementValues start zero-filled, with one slot per point.
        /// </summary>
        public DrawingElement(params Point[] points)
        {
            Points = points.Select(p => new Point3D(p.X, p.Y)).ToArray();
            PointValues = new double[Points.Length];
            DisplacementValues = new double[Points.Length];
        }

        public DrawingElement(params Point3D[] points)
        {
            Points = points;
            PointValues = new double[Points.Length];
            DisplacementValues = new double[Points.Length];
        }

        /// <summary>
        /// PointValues and DisplacementValues stay null here, since only the other constructors
        /// assign them.
        /// </summary>
        public DrawingElement() { }

        public double[] PointValues { get; }
        public double[] DisplacementValues { get; }

        /// <summary>
        /// Returns a full select statement, not bare WKT. Coordinates are written X then Y with
        /// invariant culture, so the decimal separator is a dot. The ring is closed by repeating
        /// the first point when it differs from the last, and an empty point list yields POLYGON
        /// (()).
        /// </summary>
        public string ToWkt() 
        {
            var polygonCoords = Points.ToList();

            if (polygonCoords.Count > 0 && polygonCoords[0] != polygonCoords.Last()) 
            {
                polygonCoords.Add(polygonCoords[0]);
            }

            var pArray = "POLYGON ((" + 
                string.Join(", ", polygonCoords.Select(p => $"{p.X.ToString(CultureInfo.InvariantCulture)} {p.Y.ToString(CultureInfo.InvariantCulture)}"))
                +"))";
            
            var sb = $"select geometry::STGeomFromText('{pArray}', 4326)";
            return sb;
        }
    }
    #endregion
}
