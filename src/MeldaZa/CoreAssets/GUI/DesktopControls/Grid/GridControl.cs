using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// The program's grid view; focus inside one of these is what the keyboard service moves
    /// away when a grid must give up focus.
    /// </summary>
    public class GridControl : RadGridView, IGridControl
    {
    }
}
