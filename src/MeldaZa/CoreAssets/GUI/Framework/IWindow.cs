/*
 * Window view: modeless or modal display, closing, owner assignment, a nullable dialog result, and
 * cancellable closing plus loaded events.
 */
using System.ComponentModel;
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IWindow : IView
{
	void Show();

	bool? ShowDialog();

	void Close();

	void SetOwner(object owner);

	bool? DialogResult { get; set; }

	event CancelEventHandler Closing;

	event RoutedEventHandler Loaded;
}
