namespace GeometryCalculations
{
    /// <summary>
    /// What a snapped point was taken from.
    /// </summary>
    public enum SnapToPointOrigin
    {
        Invalid,
        ShapesVertices,
        AdditionalPoint
    }
}
