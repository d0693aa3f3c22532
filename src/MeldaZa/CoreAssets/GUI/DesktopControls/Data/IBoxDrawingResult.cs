/*
 * Describes a drawn 3D box set by center, size and color, exposing its positions and reoriented
 * from a normal and translation vector.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;


namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IBoxDrawingResult : IDrawingResult
    {
        Point3D Center { get; set; }
        Size3D Size { get; set; }
        Color Color { get; set; }
        IEnumerable<Point3D> Positions { get; }
        void UpdateNormal(Vector3D2 normal, Vector3D2 translateVector);
    }
}
