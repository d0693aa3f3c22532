/*
 * XAML code-behind for a loads panel view that also implements the popup contract for assigning a
 * uniform area load.
 */
using WallInfrastructure;
using EditorContracts;

namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad
{
    /// <summary>
    /// Interaction logic for UniformAreaLoadPanelView.xaml
    /// </summary>
    public sealed partial class UniformAreaLoadPanelView : LoadsPanelViewBase, IPanelView, global::App.AreaLoadEditing.IAssignUniformAreaLoadPopup
    {
        public UniformAreaLoadPanelView()
        {
            // Builds the markup-defined controls, so named XAML elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
