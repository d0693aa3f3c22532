namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    /// <summary>
    /// The kind of model data a snapping point or segment comes from.
    /// </summary>
    public enum SnapDataOrigin
    {
        None,
        Grid,
        Shape,
        ShapePoint,
        NodePoint,
        LinearObjectPoint
    }
}
