/*
 * Describes a drawn plane placed by center point, normal and height direction, with a size and a
 * color.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IPlaneDrawingResult : IDrawingResult
    {
        Vector3D2 Normal { get; set; }

        Vector3D2 HeightDirection { get; set; }

        Point3D CenterPosition { get; set; }

        MeldaZa.CoreAssets.Infrastructure.Data.Size Size { get; set; }
        Color Color { get; set; }
    }
}
