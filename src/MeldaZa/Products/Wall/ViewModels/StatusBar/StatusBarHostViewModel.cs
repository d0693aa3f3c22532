using System;
using App.StatusBarUi;
using EditorSupport;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Views.StatusBar;

namespace MeldaZa.Products.Wall.ViewModels.StatusBar;

/// <summary>
/// Hosts the status bar view of the main window: the view's DataContext, showing the coordinates,
/// design code and message items of the GUI controller's status bar.
/// </summary>
internal sealed class StatusBarHostViewModel : NotifyPropertyChangedObjectBase, IStatusBarViewModel
{
	private readonly Lazy<IStatusBarView> view;
	private readonly IMainWindowViewModel guiController;

	public StatusBarHostViewModel(Lazy<IStatusBarView> view, IMainWindowViewModel guiController)
	{
		this.view = view ?? throw new ArgumentNullException(nameof(view));
		this.guiController = guiController ?? throw new ArgumentNullException(nameof(guiController));
	}

	/// <summary>
	/// Gets the view, created on first access with this host as its DataContext.
	/// </summary>
	public IStatusBarView View
	{
		get
		{
			if (!view.IsValueCreated)
			{
				view.Value.DataContext = this;
			}

			return view.Value;
		}
	}

	/// <summary>
	/// Gets the status bar items (coordinates, design code, message).
	/// </summary>
	public StatusBarViewModel StatusBar => guiController.StatusBar;
}
