/*
 * Code-behind of the main window's left panel view; the constructor only loads its XAML-defined
 * content.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using ShellContracts;

namespace ShellViews
{
    internal sealed partial class EditorLeftPanelView : BaseView, IEditorView, VisualTree.IDockLayoutHost
    {
        public EditorLeftPanelView()
        {
            InitializeComponent();
        }
    }
}
