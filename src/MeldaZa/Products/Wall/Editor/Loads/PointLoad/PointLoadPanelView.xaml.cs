/*
 * Code-behind of the point load panel. It only loads its XAML on top of LoadsPanelViewBase.
 */
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.PointLoad
{
    /// <summary>
    /// Interaction logic for PointLoadPanelView.xaml
    /// </summary>
    public sealed partial class PointLoadPanelView : LoadsPanelViewBase, IPanelView, global::PointLoadContexts.IPointLoadsView
    {
        public PointLoadPanelView()
        {
            InitializeComponent();
        }
    }
}
