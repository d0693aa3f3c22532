namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Drawing of a polyline with a dashed line pattern visual.
    /// You can set the target points and a drawing modifier e.g. translation / scale, color, thickness and segment length
    /// </summary>
    public interface IDashedMultilineDrawingResult : IDrawingResult, ILinesDrawingResultBase
    {
        /// <summary>
        /// The contract sets no range, so how zero or negative segment lengths behave depends on
        /// the implementation.
        /// </summary>
        double SegmentLength { get; set; }
    }
}
