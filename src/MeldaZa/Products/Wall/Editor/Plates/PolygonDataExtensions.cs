using System.Linq;
using MeldaZa.CoreAssets.Geometry.Data;
using Point3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    /// <summary>
    /// Polygon transformations used when a plate is resized from the properties panel.
    /// </summary>
    internal static class PolygonDataExtensions
    {
        /// <summary>
        /// A copy scaled about the origin by the two factors, of the same type and opening flag.
        /// For example (2,3) scaled by 2 and 0.5 becomes (4,1.5).
        /// </summary>
        public static PolygonData ScaledBy(this PolygonData polygon, double xRatio, double yRatio)
        {
            return new PolygonData(polygon.Points3D.Select(p => new Point3D(p.X * xRatio, p.Y * yRatio, p.Z)), polygon.PolygonType, polygon.IsOpening);
        }
    }
}
