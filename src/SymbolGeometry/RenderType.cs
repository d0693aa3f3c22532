namespace SymbolGeometry
{
    public enum RenderType
    {
        /// <summary>
        /// None is 0, so a zero-initialised RenderType describes no geometry.
        /// </summary>
        None = 0,
        Point = 1,
        Line = 2,
        Polyline = 3,
        Arc = 4,
        Circle = 5,
        Rectangle = 6,
        Polygon = 7,
        Text = 8,
        Arrow = 9,
        Hatch = 10,
        Dimension = 11,
        Symbol = 12,
    }
}
