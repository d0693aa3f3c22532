/*
 * Tree control contract with a settable untyped item source, preview and final selection events,
 * and a call to refresh the view.
 */
using System;
using System.Collections;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Tree;

public interface ITreeControl
{
	IEnumerable ItemsSource { get; set; }

	event EventHandler<SelectionEventArgs> PreviewSelected;

	event EventHandler<SelectionEventArgs> Selected;

	void RefreshView();
}
