/*
 * Code-behind for the project display options view; its constructor only loads the XAML-defined
 * component tree through InitializeComponent.
 */
using ProjectScope;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Project
{
    public sealed partial class ProjectScopeDisplayOptionsView : BaseView, IDockLayoutHost, IPanelView, IProjectDisplayOptionsView
    {
        public ProjectScopeDisplayOptionsView()
        {
            InitializeComponent();
        }
    }
}
