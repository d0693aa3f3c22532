/*
 * Code-behind for the project editor scope panel view; its constructor only loads the XAML-defined
 * component tree through InitializeComponent.
 */
using EditorContracts;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Project
{
    public sealed partial class ProjectEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, IProjectEditorScopePanel
    {
        public ProjectEditorScopePanelView()
        {
            InitializeComponent();
        }
    }
}
