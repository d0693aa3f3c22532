using System.ComponentModel;
using System.Windows.Media;
using devDept.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Data;


namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Drawing of a polyline In this drawing you can set the target points and a drawing modifier e.g. translation / scale, color, thickness
    /// </summary>
    public interface IPolylineDrawingResult : IEditableObject, IDrawingResult, ILinesDrawingResultBase
    {
        /// <summary>
        /// force the drawing to be recreated
        /// </summary>
        void RecreateVisual();

        /// <summary>
        /// set polyline close
        /// </summary>
        bool IsClosed { get; set; }

        /// <summary>
        /// set visibility
        /// </summary>
        bool IsVisible { get; set; }
    }
}
