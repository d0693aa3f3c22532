using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// The text box the grids edit their cells with.
    /// </summary>
    public class CustomTextBox : TextBox
    {
    }
}
