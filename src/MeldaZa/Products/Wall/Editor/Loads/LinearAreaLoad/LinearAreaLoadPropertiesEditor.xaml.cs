/*
 * Code-behind of the linear area load properties editor. Besides loading its XAML, it only
 * declares the view contracts it is registered and looked up under.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// Interaction logic for LinearAreaLoadPropertiesEditor.xaml
    /// </summary>
    public sealed partial class LinearAreaLoadPropertiesEditor : BaseView, IDockLayoutHost, IPanelView, ILinearAreaLoadEditor, ILinearAreaLoadPropertiesEditor
    {
        public LinearAreaLoadPropertiesEditor()
        {
            InitializeComponent();
        }
    }
}
