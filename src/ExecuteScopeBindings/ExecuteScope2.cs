/*
 * Binds the Execute editor scope to a panel view model passed in at construction. The panel, its
 * view and its view-created flag all come from that one object. Activation and deactivation are
 * forwarded to the view model only after the base scope has done its own work.
 */
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using WallInfrastructure;

namespace ExecuteScopeBindings
{
	internal sealed class ExecuteScope2 : MeldaZa.Products.Wall.Editor.Core.EditorScope, EditorContracts.IEditorScope, ExecuteScope
	{
        private readonly IScopeCommandSource panelViewModel;

		public override EditorContracts.IPanelViewModel PanelViewModel => this.panelViewModel;

		public override IPanelView PanelView => this.panelViewModel.View;

		public override bool IsPanelViewCreated => this.panelViewModel.IsViewCreated;

		/// <summary>
		/// The scope is titled with the localized Execute string, and the project context goes to
		/// the base scope.
		/// </summary>
		public ExecuteScope2(IWallProjectContext documentContext, IScopeCommandSource panelInfo) : base(MeldaZa.CoreAssets.Localizer.Strings.StringExecute, documentContext)
		{
			this.panelViewModel = panelInfo;
		}

        public override void Activate(ScopeActivationParameters parameters)
        {
            base.Activate(parameters);

			this.PanelViewModel.OnActivated();
        }

        public override void Deactivate(ScopeActivationParameters parameters)
        {
            base.Deactivate(parameters);

			this.PanelViewModel.OnDeactivated();
        }
	}
}
