/*
 * Adapts a plates view model to the EditorScope contract. The title is taken from the localized
 * plates string, and the panel view and creation flag are delegated to the view model. Activate
 * and Deactivate first set IsActive through the base class, then forward to the view model's own
 * OnActivated and OnDeactivated.
 */
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using WallInfrastructure;

namespace PlateEditing
{
    internal sealed class PlatesScope2 : EditorScope, PlatesScope, IEditorScope
    {
        private readonly IPlatesViewModel viewModel;
        public PlatesScope2(IWallProjectContext project, IPlatesViewModel viewModel) : base(MeldaZa.CoreAssets.Localizer.Strings.StringPlates, project)
        {
            this.viewModel = viewModel;
        }
        public override IPanelViewModel PanelViewModel => viewModel;
        public override IPanelView PanelView => viewModel.View;
        public override bool IsPanelViewCreated => viewModel.IsViewCreated;
        public override void Activate(ScopeActivationParameters parameters)
        {
            // The base call runs first, so IsActive is already updated when the view model starts
            // its activation work.
            base.Activate(parameters);
            viewModel.OnActivated();
        }
        public override void Deactivate(ScopeActivationParameters parameters)
        {
            base.Deactivate(parameters);
            viewModel.OnDeactivated();
        }
    }
}
