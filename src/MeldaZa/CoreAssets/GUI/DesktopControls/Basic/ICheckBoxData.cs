/*
 * Describes bindable check box state, including its command and a nullable color that may stay
 * unset.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    public interface ICheckBoxData
    {
        object Content { get; set; }

        bool IsEnabled { get; set; }

        bool IsChecked { get; set; }

        ICommand Command { get; set; }

        Color? Color { get; set; }
    }
}
