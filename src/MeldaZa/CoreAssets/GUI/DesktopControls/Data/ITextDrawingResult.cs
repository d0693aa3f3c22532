/*
 * Describes drawn text at a 3D position, oriented by up and text directions, with color and font
 * size.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface ITextDrawingResult : IDrawingResult
    {
        string Text { get; set; }
        Point3D Position { get; set; }
        Color TextColor { get; set; }
        double FontSize { get; set; }
        Vector3D2 UpDirection { get; set; }
        Vector3D2 TextDirection { get; set; }
    }
}
