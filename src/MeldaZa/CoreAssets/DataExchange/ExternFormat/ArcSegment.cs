namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// An arc of a drawing read from an outside format.
    /// </summary>
    public abstract class ArcSegment : IGeometryEntity
    {
    }
}
