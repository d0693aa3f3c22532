namespace MeldaZa.CoreAssets.Infrastructure
{
    /// <summary>
    /// How a polygon of a shape was made: drawn freely, or built from a circle.
    /// </summary>
    public enum PolygonType
    {
        Undefined,
        Circle
    }
}
