/*
 * Supplies two WPF windows: the main window and an owner window.
 */
using System.Windows;

namespace EditorSupport
{
    internal interface IWindowProvider
    {
        Window GetMainWindow();

        Window GetOwnerWindow();
    }
}
