namespace EditorSupport
{
    /// <summary>
    /// Exposes a shared shape geometry store.
    /// </summary>
    internal interface IGeometryHolder
    {
        IShapeGeometryStore Geometry { get; }
    }
}
