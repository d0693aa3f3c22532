/*
 * Code-behind of the linear load panel. It only loads its XAML on top of LoadsPanelViewBase.
 */
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearLoad
{
    /// <summary>
    /// Interaction logic for LinearLoadPanelView.xaml
    /// </summary>
    public sealed partial class LinearLoadPanelView : LoadsPanelViewBase, IPanelView, global::EditorSupport.LinearLoadsView
    {
        public LinearLoadPanelView()
        {
            InitializeComponent();
        }
    }
}
