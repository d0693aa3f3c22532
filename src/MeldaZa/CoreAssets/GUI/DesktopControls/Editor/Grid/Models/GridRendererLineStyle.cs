namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    /// <summary>
    /// Thickness the grid renderer draws the grid lines with.
    /// </summary>
    public enum GridRendererLineThickness
    {
        Thin,
        Normal,
        Thick
    }

    /// <summary>
    /// Pattern the grid renderer draws the grid lines with.
    /// </summary>
    public enum GridRendererLineType
    {
        Solid,
        Dashed
    }
}
