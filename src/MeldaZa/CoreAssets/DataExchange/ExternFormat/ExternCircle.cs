namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// A circle of a drawing read from an outside format.
    /// </summary>
    public abstract class ExternCircle : IGeometryEntity
    {
    }
}
