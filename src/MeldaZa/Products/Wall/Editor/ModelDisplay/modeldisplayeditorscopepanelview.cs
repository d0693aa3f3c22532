/*
 * Sealed panel view joining a base view with dock-layout, panel and model-display view contracts.
 */
namespace MeldaZa.Products.Wall.Editor.ModelDisplay {
    
    public sealed partial class ModelDisplayEditorScopePanelView : MeldaZa.CoreAssets.Wall.Core.Core.App.BaseView, VisualTree.IDockLayoutHost, WallInfrastructure.IPanelView, EditorContracts.IModelDisplayView {
        
        public ModelDisplayEditorScopePanelView() {
            // Sets up the view's components during construction.
            this.InitializeComponent();
        }
    }
}
