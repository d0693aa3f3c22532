/*
 * Declares the select scope's toolbar view contract and the WPF code-behind class that implements
 * it, which only loads its XAML layout when constructed.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Select
{
    /// <summary>
    /// The toolbar view of the select scope.
    /// </summary>
    internal interface ISelectScopeToolbarView : IPanelView
    {
    }

    internal sealed partial class SelectScopeToolbarView : BaseView, ISelectScopeToolbarView, VisualTree.IDockLayoutHost
    {
        public SelectScopeToolbarView()
        {
            // Builds the controls from the XAML markup; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
