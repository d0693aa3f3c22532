namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// An ellipse of a drawing read from an outside format.
    /// </summary>
    public abstract class ExternEllipse : IGeometryEntity
    {
    }
}
