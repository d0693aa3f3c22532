namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// A grid control a definitions grid view shows as its current grid.
    /// </summary>
    public interface IGridControl
    {
    }
}
