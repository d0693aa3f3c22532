/*
 * Adds an angle and IEditableObject edit transactions to a planar circle drawing.
 */
using System.ComponentModel;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IPlanarRegularPolygonDrawingResult : IEditableObject, IDrawingResult, IPlanarCircleDrawingResult
    {
        double Angle { get; set; }
    }
}
