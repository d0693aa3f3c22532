using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.Reporting
{
    internal sealed partial class RangesView : BaseView, IRangesView
    {
        public RangesView()
        {
            InitializeComponent();
        }
    }
}
