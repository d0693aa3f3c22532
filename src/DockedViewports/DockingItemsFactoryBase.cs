using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using Telerik.Windows.Controls.Navigation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Docking;
using MeldaZa.CoreAssets.Infrastructure.Helpers;

namespace DockedViewports
{
	/// <summary>
	/// Base factory for docking items: every tool window it creates gets focus and key hooks, and
	/// subclasses add shortcuts by overriding OnToolWindowKeyDown.
	/// </summary>
	internal abstract class DockingItemsFactoryBase : DefaultGeneratedItemsFactory
	{
		// Methods
		public override ToolWindow CreateToolWindow()
		{
			ToolWindow toolWindow = new ToolWindow();
			toolWindow.Activated += OnToolWindowActivated;
			toolWindow.Unloaded += OnToolWindowUnloaded;
			// The preview (tunnelling) event lets shortcuts be seen before the focused child
			// inside the window handles the key.
			toolWindow.PreviewKeyDown += OnToolWindowPreviewKeyDown;
			RadWindowInteropHelper.SetAllowTransparency(toolWindow, false);
			RadWindowInteropHelper.SetClipMaskCornerRadius(toolWindow, new CornerRadius(3.0));
			RadWindowInteropHelper.SetOpaqueWindowBackground(toolWindow, Brushes.LightGray);
			return toolWindow;
		}

		public override RadPaneGroup CreatePaneGroup()
		{
			return new CustomRadPaneGroup();
		}

		/// <summary>Processes and handles the keyboard shortcuts if present in the given arguments.</summary>
		/// <param name="window">The window.</param>
		/// <param name="args">The arguments.</param>
		protected virtual void OnToolWindowKeyDown(ToolWindow window, KeyEventArgs args)
		{
		}

		private void OnToolWindowPreviewKeyDown(object sender, KeyEventArgs e)
		{
			OnToolWindowKeyDown(sender as ToolWindow, e);
		}

		private void OnToolWindowUnloaded(object sender, RoutedEventArgs e)
		{
			ToolWindow toolWindow = sender as ToolWindow;
			if (toolWindow != null)
			{
				// All three handlers are detached here, so an unloaded window no longer references
				// this factory.
				toolWindow.Activated -= OnToolWindowActivated;
				toolWindow.Unloaded -= OnToolWindowUnloaded;
				toolWindow.PreviewKeyDown -= OnToolWindowPreviewKeyDown;
			}
		}

		/// <summary>Handles the Activated event of the window.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		private void OnToolWindowActivated(object sender, EventArgs e)
		{
			EnsureActivePane((ToolWindow)sender);
		}

		/// <summary>Ensures that if focus is given to a <see cref="T:Telerik.Windows.Controls.Docking.ToolWindow" /> and none of its pane groups holds the active pane, there will be inner active pane
		/// that will properly set the window's focus scope and any other calls related to WPF's new focus model to take place.</summary>
		private void EnsureActivePane(ToolWindow window)
		{
			// Only windows whose content is a split container are handled; any other content is
			// left as is.
			RadSplitContainer radSplitContainer = window.Content as RadSplitContainer;
			if (radSplitContainer == null)
			{
				return;
			}
			RadDocking dock = (RadDocking)ReflectionHelper.GetPathValue(window, "Dock");
			List<RadPaneGroup> paneGroups = radSplitContainer.ChildrenOfType<RadPaneGroup>().ToList();
			// If a group in this window already holds the docking's active pane, focus is already
			// in place.
			if (paneGroups.Any((RadPaneGroup g) => g.EnumeratePanes().Contains(dock.ActivePane)))
			{
				return;
			}
			// Otherwise the first group's selected pane is activated, or failing that the first
			// pane in the container.
			RadPaneGroup radPaneGroup = paneGroups.FirstOrDefault();
			if (radPaneGroup == null)
			{
				return;
			}
			if (radPaneGroup.SelectedItem != null)
			{
				radPaneGroup.SelectedPane.IsActive = true;
				return;
			}
			RadPane radPane = radSplitContainer.EnumeratePanes().FirstOrDefault();
			if (radPane != null)
			{
				radPane.IsActive = true;
			}
		}
	}
}
