/*
 * Copies a line format's color and thickness and a point sequence onto a polyline drawing result,
 * then sets its IsVisible flag from its WPF Visibility.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing
{
    internal static class LinesDrawingEngine
    {
        internal static void DrawPolyLine(IPolylineDrawingResult polylineDrawingResult, IEnumerable<Point3D> points, LineFormat lineFormat)
        {
            polylineDrawingResult.LineColor = lineFormat.Color;
            polylineDrawingResult.LineThickness = lineFormat.Thickness;
            polylineDrawingResult.Positions = points;
            // Only Visible counts as visible here; Hidden and Collapsed both set IsVisible to
            // false.
            polylineDrawingResult.IsVisible = polylineDrawingResult.Visibility == System.Windows.Visibility.Visible;
        }
    }
}
