using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace gk
{
    /// <summary>
    /// The arc of a drawing vertex.
    /// </summary>
    internal sealed class bsa : ArcSegment
    {
    }
}
