using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Context
{
    /// <summary>
    /// A drawing inserted into a Word/PDF report as an image: its encoded picture and its own size
    /// in points.
    /// </summary>
    public interface ISvgDrawing
    {
        byte[] SvgData { get; }

        Size ActualSize { get; }
    }
}
