/*
 * Code-behind for a view whose own logic only re-raises a drop-down button's opened event to this
 * view's subscribers.
 */
using VisualTree;
using WallInfrastructure;
using EditorContracts;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Editor.Grid {
    /// <summary>
    ///     Interaction logic for GridEditorScopePanelView.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public sealed partial class GridEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, IGridEditorScopePanelView, IGridLinesEditorMainView {

        public GridEditorScopePanelView() {
            // Loads the XAML-defined content, which must happen before any named element of the
            // view is used.
            InitializeComponent();
        }

        /// <summary>
        /// Listeners get the button's original routed event arguments, but this view as sender.
        /// </summary>
        public event EventHandler<RoutedEventArgs> MenuDropDownOpened;

        private void RadDropDownButton_OnDropDownOpened(object sender, RoutedEventArgs e) {
            // With no subscribers the null-conditional call does nothing.
            MenuDropDownOpened?.Invoke(this, e);
        }
    }
}
