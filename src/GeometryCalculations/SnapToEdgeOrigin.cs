namespace GeometryCalculations
{
    /// <summary>
    /// What a snapped edge belongs to.
    /// </summary>
    public enum SnapToEdgeOrigin
    {
        None,
        ShapesEdge
    }
}
