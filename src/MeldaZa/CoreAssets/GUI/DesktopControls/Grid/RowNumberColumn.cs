using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// The column that shows each row's number.
    /// </summary>
    public class RowNumberColumn : GridViewColumn
    {
    }
}
