using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace DxfImport.Drawing
{
    /// <summary>
    /// The arc of a drawing vertex.
    /// </summary>
    internal sealed class DrawingArc : ArcSegment
    {
    }
}
