/*
 * Binds the stiffeners editor scope to its panel view model. The panel view model, the view, and
 * the view-created flag all come from the injected view model. Activation and deactivation first
 * notify the view model and then let the base scope handle the change. The scope is constructed
 * with Strings.StringStiffeners and the given project context.
 */
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.Localizer;
using WallInfrastructure;

namespace StiffenerEditing
{
    internal sealed class StiffenersEditorScope : MeldaZa.Products.Wall.Editor.Core.EditorScope, EditorContracts.IEditorScope,
        StiffenersScope
    {
        private readonly IStiffenerEditorViewModel viewModel;

        public StiffenersEditorScope(IWallProjectContext model, IStiffenerEditorViewModel vm)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringStiffeners, model)
        {
            viewModel = vm;
        }

        public override EditorContracts.IPanelViewModel PanelViewModel
        {
            get { return viewModel; }
        }

        public override IPanelView PanelView
        {
            get { return viewModel.View; }
        }

        public override bool IsPanelViewCreated
        {
            get { return viewModel.IsViewCreated; }
        }

        public override void Activate(ScopeActivationParameters param)
        {
            viewModel.OnActivated();
            base.Activate(param);
        }

        public override void Deactivate(ScopeActivationParameters param)
        {
            viewModel.OnDeactivated();
            base.Deactivate(param);
        }
    }
}
