namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Polygons drawn by an IVisualization2DControl.
    /// </summary>
    public sealed class PolygonsDrawingData
    {
    }
}
