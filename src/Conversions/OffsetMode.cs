namespace Conversions
{
    /// <summary>
    /// Side of a bar row on which PathPointFactory.CreateOffsetSegment steps; Left and Bottom step
    /// in the negative direction.
    /// </summary>
    internal enum OffsetMode
    {
        Left,
        Right,
        Bottom,
        Top,
    }
}
