/*
 * Adapts the select tool view model to the editor scope contracts, forwarding the panel view,
 * creation state, activation and scope switching to the view model. The toolbar view is created
 * lazily. Activate runs the base scope before the view model, while Deactivate runs the view model
 * first and the base scope last.
 */
using System;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;

namespace SelectScopeViewModels
{
    internal sealed class SelectToolScope : EditorScope, EditorContracts.IEditorScope, ISelectToolScope
    {
        private readonly ISelectToolViewModel viewModel;
        private readonly Lazy<MeldaZa.Products.Wall.Editor.Select.ISelectScopeToolbarView> toolBarView;

        /// <summary>
        /// Passes the localized select caption and the project context to the base scope.
        /// </summary>
        public SelectToolScope(ISelectToolViewModel viewModel, Lazy<MeldaZa.Products.Wall.Editor.Select.ISelectScopeToolbarView> toolBarView, EditorSupport.IWallProjectContext projectContext) : base(Strings.StringSelect, projectContext)
        {
            this.viewModel = viewModel;
            this.toolBarView = toolBarView;
        }

        public override WallInfrastructure.IPanelView PanelView
        {
            get
            {
                return this.viewModel.View;
            }
        }

        public override bool IsPanelViewCreated
        {
            get
            {
                return this.viewModel.IsViewCreated;
            }
        }

        public override WallInfrastructure.IPanelView ToolBarView
        {
            get
            {
                // Only the first access creates the toolbar view and sets its DataContext to the
                // view model; later calls return the same instance unchanged.
                if (!this.toolBarView.IsValueCreated)
                {
                    MeldaZa.Products.Wall.Editor.Select.ISelectScopeToolbarView view = this.toolBarView.Value;
                    view.DataContext = this.viewModel;
                }
                return this.toolBarView.Value;
            }
        }

        public override void Activate(App.Diagrams.ScopeActivationParameters parameters)
        {
            base.Activate(parameters);
            this.viewModel.OnActivated();
        }

        public override void Deactivate(App.Diagrams.ScopeActivationParameters parameters)
        {
            this.viewModel.OnDeactivated();
            base.Deactivate(parameters);
        }

        public void SwitchToScope(ProjectSettings scope)
        {
            // Scope requests pass straight through; the view model itself returns early when there
            // is no editor context.
            this.viewModel.SwitchToScope(scope);
        }

        public bool CanSwitchToScope(ProjectSettings scope)
        {
            return this.viewModel.CanSwitchToScope(scope);
        }
    }
}
