using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// Interaction logic for LinearAreaLoadPanelView.xaml
    /// </summary>
    public sealed partial class LinearAreaLoadPanelView : LoadsPanelViewBase, IPanelView, global::LinearAreaLoads2.ILinearAreaLoadsView
    {
        public LinearAreaLoadPanelView()
        {
            InitializeComponent();
        }
    }
}
