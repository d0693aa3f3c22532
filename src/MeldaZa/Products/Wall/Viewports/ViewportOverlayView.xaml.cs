/*
 * Code-behind for the overlay view: its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Viewports.API;

namespace MeldaZa.Products.Wall.Viewports
{
    public sealed partial class ViewportOverlayView : BaseView, VisualTree.IDockLayoutHost, WallInfrastructure.IPanelView, IViewportOverlayView
    {
        public ViewportOverlayView()
        {
            InitializeComponent();
        }
    }
}
