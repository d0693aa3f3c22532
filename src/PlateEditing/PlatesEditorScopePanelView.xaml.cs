using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Editor.Plates;
using VisualTree;
using WallInfrastructure;

namespace PlateEditing
{
    /// <summary>
    /// Interaction logic for PlatesEditorScopePanelView.xaml: the plate tools and the plate
    /// properties panel.
    /// </summary>
    internal sealed partial class PlatesEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, PlatesView
    {
        public PlatesEditorScopePanelView()
        {
            InitializeComponent();
        }

        public PlateEditorView PropertiesEditor => this.PlatePropertiesEditorView;
    }
}
