/*
 * Hosts the element and node ranges panel; its constructor only loads the XAML layout.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.Reporting
{
    internal sealed partial class RangesView : BaseView, VisualTree.IDockLayoutHost, IRangesView
    {
        public RangesView()
        {
            InitializeComponent();
        }
    }
}
