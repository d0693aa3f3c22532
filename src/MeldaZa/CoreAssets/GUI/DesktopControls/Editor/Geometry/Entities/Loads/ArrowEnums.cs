namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads
{
    /// <summary>
    /// Which way a load arrow points along its axis.
    /// </summary>
    public enum ArrowDirection
    {
        Positive,
        Negative
    }

    /// <summary>
    /// Whether an arrow starts at its origin (Positive) or ends there (Negative).
    /// </summary>
    public enum ArrowOriginAlignment
    {
        Positive,
        Negative
    }

    /// <summary>
    /// The arrow head: one or two heads, plain or with a second (moment) head.
    /// </summary>
    public enum HeadType
    {
        Simple,
        Complex,
        DoubleSimple,
        DoubleComplex
    }

    /// <summary>
    /// How arrows are spread over the available length: from edge to edge, or centred.
    /// </summary>
    public enum ArrowsAlignment
    {
        EdgeToEdge,
        Centered
    }

    /// <summary>
    /// The arrow size that sets the spacing: its length or its width.
    /// </summary>
    public enum SpacingType
    {
        ByLength,
        ByWidth
    }
}
