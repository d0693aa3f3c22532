/*
 * Describes a drawn sphere set by center, radius and color.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface ISphereDrawingResult : IDrawingResult
    {
        Color Color { get; set; }

        Point3D Center { get; set; }
        
        double Radius { get; set; }
    }
}
