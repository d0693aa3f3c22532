/*
 * Code-behind for a WPF view that builds its XAML layout and exposes the embedded
 * MyPropertiesEditor element as its properties editor.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using StiffenerEditing;
using System.Windows;
using System.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    /// <summary>
    /// Interaction logic for StiffenersEditorScopePanelView.xaml
    /// </summary>
    internal sealed partial class StiffenersEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, IStiffenerEditorView
    {
        public StiffenersEditorScopePanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the element named in the XAML, so callers reach the editor through this view.
        /// </summary>
        public IPropertiesEditor PropertiesEditor => this.MyPropertiesEditor;
    }
}
