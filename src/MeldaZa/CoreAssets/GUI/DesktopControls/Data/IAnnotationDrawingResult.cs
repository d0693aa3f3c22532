/*
 * Describes a drawn text annotation at a 3D position, with setters for background, foreground and
 * border colors and a radius, plus BeginInit and EndInit.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data {

    public interface IAnnotationDrawingResult : IDrawingResult {
        Point3D Position { get; set; }
        string Text { get; set; }
        void SetAnnotationBackground(Color color);
        void SetAnnotationForeground(Color color);
        void SetAnnotationBorder(Color color);
        void SetAnnotationRadius(double radius);
        void BeginInit();
        void EndInit();
    }

}
