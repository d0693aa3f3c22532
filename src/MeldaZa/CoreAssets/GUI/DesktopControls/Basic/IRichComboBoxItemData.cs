/*
 * Describes a combo box item shown with a header, a description and a WPF image.
 */
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    public interface IRichComboBoxItemData
    {
        string Header { get; set; }

        string Description { get; set; }

        Image Image { get; set; }
    }
}
