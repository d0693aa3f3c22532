namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// A polyline of a drawing read from an outside format.
    /// </summary>
    public abstract class ExternPolyline : IGeometryEntity
    {
    }
}
