/*
 * Code-behind for a XAML panel view whose shown constructor only builds its markup; it takes part
 * in dock layout and panel hosting through the interfaces it implements.
 */
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Nodes
{
    /// <summary>
    /// Interaction logic for NodesEditorScopePanelView.xaml
    /// </summary>
    public sealed partial class NodesEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, EditorContracts.NodesEditor
    {
        public NodesEditorScopePanelView()
        {
            // InitializeComponent loads the XAML markup and connects its named elements, so it
            // must run before any of them are used.
            InitializeComponent();
        }
    }
}
