/*
 * Describes equal rectangles of one width, height and color centered at several 3D points,
 * exposing their shapes read-only as Polylines.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IPlanarRectanglesDrawingResult : IDrawingResult
    {
        double Width { get; set; }
        double Height { get; set; }

        IEnumerable<Point3D> CenterPoints { get; set; }

        Color Color { get; set; }

        IEnumerable<PolyLine3D> Polylines { get; }
    }
}
