namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// An entity of a drawing read from an outside format.
    /// </summary>
    public interface IGeometryEntity
    {
    }
}
