using devDept.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Adds only RecreateVisual on top of the shared line settings.
    /// </summary>
    public interface IMultilineDrawingResult : IDrawingResult, ILinesDrawingResultBase
    {
        void RecreateVisual(); // force the drawing to be recreated 
    }
}
