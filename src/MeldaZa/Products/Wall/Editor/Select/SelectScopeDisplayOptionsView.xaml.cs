/*
 * Code-behind for the select scope's display options panel; its constructor only loads the XAML
 * content, and the rest comes from BaseView and the host interfaces it implements.
 */
using SelectScopeViewModels;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Select
{
    /// <summary>
    /// Interaction logic for SelectScopeDisplayOptionsView.xaml
    /// </summary>
    public sealed partial class SelectScopeDisplayOptionsView : BaseView, IDockLayoutHost, IPanelView, ISelectScopeDisplayOptionsViewHost
    {
        public SelectScopeDisplayOptionsView()
        {
            InitializeComponent();
        }
    }
}
