/*
 * Describes bindable button state (content, enabled flag, command and its parameter) and a toggle
 * variant adding a checked flag with a change event.
 */
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    public interface IButtonData
    {
        object Content { get; set; }

        bool IsEnabled { get; set; }

        ICommand Command { get; set; }

        object CommandParameter { get; set; }
    }

    public interface IToggleButtonData : IButtonData
    {
        bool IsChecked { get; set; }

        event System.EventHandler IsCheckedChanged;
    }
}
