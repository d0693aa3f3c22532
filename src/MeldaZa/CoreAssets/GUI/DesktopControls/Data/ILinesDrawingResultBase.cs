/*
 * Shared contract for line drawings: WPF visibility, the 3D positions drawn, line color and
 * thickness, and nullable translate and scale vectors.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface ILinesDrawingResultBase
    {
        Visibility Visibility { get; set; }
        IEnumerable<Point3D> Positions { get; set; }
        Color LineColor { get; set; }
        double LineThickness { get; set; }
        void SetTransforms(Vector3D2? translateVector, Vector3D2? scaleVector);
    }
}
