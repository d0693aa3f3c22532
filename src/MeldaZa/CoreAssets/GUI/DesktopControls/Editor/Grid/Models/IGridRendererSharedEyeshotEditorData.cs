namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    /// <summary>
    /// The editor settings the grid renderer draws with: layer and style names, the font, the Z
    /// height of the grid entities and the selection colour.
    /// </summary>
    public interface IGridRendererSharedEyeshotEditorData
    {
        string GridLayer { get; }
        string GridLabelAndDimensionStyle { get; }
        string DimensionsLayer { get; }
        string GridLabelsLayer { get; }
        string TotalDimensionsLayer { get; }
        string DefaultFontName { get; }
        double GridZ { get; }
        System.Drawing.Color SelectionColor { get; }
    }
}
