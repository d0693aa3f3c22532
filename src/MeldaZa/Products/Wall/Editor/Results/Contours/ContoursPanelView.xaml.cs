/*
 * Code-behind for the contours panel. It sends arrow keys pressed in the panel, its tree or its
 * host window to the tree view's own non-public key handler, passes the tree's selection to the
 * view model, and blocks expanding disabled items.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using Telerik.Windows;
using Telerik.Windows.Controls;
using VisualTree;
using WallInfrastructure;
using PanelNavigation;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
    /// <summary>
    /// Interaction logic for ContoursPanelView.xaml
    /// </summary>
    public sealed partial class ContoursPanelView : BaseView, IDockLayoutHost, IContoursPanelView, INavigationKeyHandler
    {
        /// <summary>
        /// Calls the tree view's non-public HandleKeyDown through reflection only while both panel
        /// and tree are visible, and then returns true to report the key as handled; otherwise it
        /// returns false.
        /// </summary>
        public bool HandleNavigationKeyDown(KeyEventArgs keyEventArgs)
        {
            if (IsVisible && TreeView.IsVisible)
            {
                ReflectionHelper.InvokeMethodWithFlags(TreeView, "HandleKeyDown",
                    BindingFlags.Instance | BindingFlags.NonPublic, new object[] { keyEventArgs });
                return true;
            }
            return false;
        }

        public ContoursPanelView()
        {
            InitializeComponent();
            // The same handler serves the panel, the tree and, once loaded, the host window.
            KeyDown += ContoursEditorPanelView_KeyDown;
            TreeView.KeyDown += ContoursEditorPanelView_KeyDown;
            // The tree's SelectedItem is read-only, so the choice is handed to the view model here.
            TreeView.SelectedItemChanged += (sender, e) => ((ContoursPanelViewModel)DataContext).SelectedItem = e.NewValue as ContourTreeItem;
            Focusable = true;
            FocusVisualStyle = null;
            Loaded += ContoursEditorPanelView_Loaded;
            Unloaded += ContoursEditorPanelView_Unloaded;
        }

        private Window _hookedWindow;

        private void ContoursEditorPanelView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the window hooked at load, so that window stops forwarding keys to
            // this view.
            if (_hookedWindow != null)
            {
                _hookedWindow.KeyDown -= ContoursEditorPanelView_KeyDown;
                _hookedWindow = null;
            }
        }

        private void ContoursEditorPanelView_Loaded(object sender, RoutedEventArgs e)
        {
            // First throws if the view has no Window ancestor when it loads.
            var ancestorWindow = this.GetParents().OfType<Window>().First();
            // Removing before adding keeps a single subscription if Loaded fires more than once.
            ancestorWindow.KeyDown -= ContoursEditorPanelView_KeyDown;
            ancestorWindow.KeyDown += ContoursEditorPanelView_KeyDown;
            _hookedWindow = ancestorWindow;
        }

        private void ContoursEditorPanelView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the four arrow keys are forwarded; all other keys pass through untouched.
            var isNavigationKey = e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right;
            if (isNavigationKey)
            {
                HandleNavigationKeyDown(e);
            }
        }
        private void TreeView_OnPreviewExpanded(object sender, RadRoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as RadTreeViewItem;
            if (treeViewItem != null)
            {
                var item = treeViewItem.DataContext as ContourTreeItem;
                if (item != null)
                {
                    // Marking the event handled stops a disabled item from expanding; enabled
                    // items expand normally.
                    e.Handled = !item.IsEnabled;
                }
            }
        }
    }
}
