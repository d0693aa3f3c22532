/*
 * Code-behind for the diagrams panel. It routes arrow keys from the panel, the tree and the
 * hosting window into the tree's non-public key handler, so the tree can navigate without holding
 * focus. It passes tree selection to the view model and blocks expanding disabled nodes. The
 * window handler is attached on Loaded and detached on Unloaded through _hookedWindow.
 */
namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
	using DiagramKinds;
	using MeldaZa.CoreAssets.Infrastructure.Helpers;
	using MeldaZa.CoreAssets.Wall.Core.Core.App;
	using System.Linq;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Input;
	using Telerik.Windows;
	using Telerik.Windows.Controls;

	internal sealed partial class DiagramsPanelView : BaseView, VisualTree.IDockLayoutHost, IDiagramsPanelView
	{
		public DiagramsPanelView()
		{
			InitializeComponent();
			KeyDown += ContoursEditorPanelView_KeyDown;
			TreeView.KeyDown += ContoursEditorPanelView_KeyDown;
			// The tree's SelectedItem is read-only, so the choice is handed to the view model here.
			TreeView.SelectedItemChanged += (sender, e) => ((DiagramsPanelViewModel)DataContext).SelectedItem = e.NewValue as DiagramTreeItem;
			Focusable = true;
			FocusVisualStyle = null;
			Loaded += ContoursEditorPanelView_Loaded;
			Unloaded += ContoursEditorPanelView_Unloaded;
		}

		/// <summary>
		/// Remembers the window hooked on Loaded, so Unloaded detaches from that same instance.
		/// </summary>
		private Window _hookedWindow;

		private void ContoursEditorPanelView_Unloaded(object sender, RoutedEventArgs e)
		{
			if (_hookedWindow != null)
			{
				_hookedWindow.KeyDown -= ContoursEditorPanelView_KeyDown;
				_hookedWindow = null;
			}
		}

		public bool HandleNavigationKeyDown(KeyEventArgs keyEventArgs)
		{
			if (IsVisible && TreeView.IsVisible)
			{
				// Called through reflection because the tree's HandleKeyDown is non-public. This
				// returns true whenever the panel and the tree are visible, whatever the tree does
				// with the key.
				ReflectionHelper.InvokeMethodWithFlags(TreeView, "HandleKeyDown", BindingFlags.Instance | BindingFlags.NonPublic, new object[] { keyEventArgs });
				return true;
			}
			return false;
		}

		private void ContoursEditorPanelView_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs on every Loaded event; the window handler is detached again on Unloaded. First()
			// throws if the panel is not inside a Window.
			var window = this.GetParents().OfType<Window>().First();
			// Removing the handler before adding it keeps exactly one subscription when Loaded
			// fires more than once.
			window.KeyDown -= ContoursEditorPanelView_KeyDown;
			window.KeyDown += ContoursEditorPanelView_KeyDown;
			_hookedWindow = window;
		}

		private void ContoursEditorPanelView_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the four arrow keys are forwarded; every other key passes through untouched.
			if (e.Key == Key.Down ||
				e.Key == Key.Left ||
				e.Key == Key.Up ||
				e.Key == Key.Right)
			{
				this.HandleNavigationKeyDown(e);
			}
		}

		private void TreeView_OnPreviewExpanded(object sender, RadRoutedEventArgs e)
		{
			var treeViewItem = e.OriginalSource as RadTreeViewItem;

			if (treeViewItem != null)
			{
				var diagramTreeItem = treeViewItem.DataContext as DiagramTreeItem;
				if (diagramTreeItem != null)
				{
					// Marking the event handled stops a disabled node from expanding, while
					// enabled nodes expand normally.
					e.Handled = !diagramTreeItem.IsEnabled;
				}
			}
		}
	}
}
