/*
 * Code-behind of the linear area load panel. It adds no behaviour to LoadsPanelViewBase beyond
 * loading its XAML.
 */
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// Interaction logic for LinearAreaLoadPanelView.xaml
    /// </summary>
    public sealed partial class LinearAreaLoadPanelView : LoadsPanelViewBase, IPanelView, global::LinearAreaLoads.ILinearAreaLoadsView
    {
        public LinearAreaLoadPanelView()
        {
            InitializeComponent();
        }
    }
}
