/*
 * Code-behind for the templates panel view. The constructor only loads the XAML-defined content,
 * and its behaviour comes from its view model.
 */
namespace MeldaZa.Products.Wall.Editor.Templates
{
    using CoreAssets.Wall.Core.Core.App;

    using TemplatesScope;

    using VisualTree;

    using WallInfrastructure;

    /// <summary>
    /// Interaction logic for TemplatesEditorScopePanelView.xaml
    /// </summary>
    internal sealed partial class TemplatesEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, ITemplatesPanelView
    {
        public TemplatesEditorScopePanelView()
        {
            InitializeComponent();
        }
    }
}
