using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.DisplayOptions
{
    /// <summary>
    /// The display options popup: a toggle button opening the check boxes of the object kinds.
    /// </summary>
    public sealed partial class DisplayOptionsView : BaseView, IDockLayoutHost, IPanelView, IDisplayOptionsView
    {
        public DisplayOptionsView()
        {
            InitializeComponent();
        }
    }
}
