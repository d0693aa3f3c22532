using System;
using System.Collections.Generic;
using App.StatusBarUi;
using EditorSupport;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.Products.Wall.Views.StatusBar;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.ViewModels.StatusBar;

/// <summary>
/// Hosts the status bar view of the main window: the view's DataContext, showing the coordinates,
/// design code and message items of the GUI controller's status bar, its unit system menu and the
/// published notifications.
/// </summary>
internal sealed class StatusBarHostViewModel : NotifyPropertyChangedObjectBase, IStatusBarViewModel
{
	private readonly Lazy<IStatusBarView> view;
	private readonly IMainWindowViewModel guiController;
	private readonly INotificationService notificationService;

	public StatusBarHostViewModel(Lazy<IStatusBarView> view, IMainWindowViewModel guiController, INotificationService notificationService)
	{
		this.view = view ?? throw new ArgumentNullException(nameof(view));
		this.guiController = guiController ?? throw new ArgumentNullException(nameof(guiController));
		this.notificationService = notificationService;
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

	/// <summary>
	/// Gets the unit system menu items of the GUI controller, ending with "Units settings...".
	/// </summary>
	public RadObservableCollection<RadMenuItem> UnitSystemItems => guiController.UnitSystemStatusBarItems;

	/// <summary>
	/// Gets the published notifications.
	/// </summary>
	public IEnumerable<NotificationItem> Notifications => ((NotificationService)notificationService).NotificationItems;
}
