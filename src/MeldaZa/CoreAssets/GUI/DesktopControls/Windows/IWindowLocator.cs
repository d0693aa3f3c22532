/*
 * Gives access to the application's main window and the currently active window.
 */
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Windows;

public interface IWindowLocator
{
	Window FindMainWindow();

	Window GetActiveWindow();
}
