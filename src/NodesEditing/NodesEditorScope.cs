/*
 * Editor scope for nodes, titled with the localized nodes string, which passes its panel view and
 * view-created state on to the injected panel view model. On activation and deactivation the base
 * scope runs first, and then the panel's matching handler.
 */
using System;
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using WallInfrastructure;

namespace NodesEditing
{
    internal sealed class NodesEditorScope : EditorScope, EditorContracts.IEditorScope, EditorContracts.NodesScope
    {
        private readonly EditorContracts.INodesScopePanelViewModel panelViewModel;

        public NodesEditorScope(IWallProjectContext scopeContext, EditorContracts.INodesScopePanelViewModel panelViewModel)
            : base(Strings.StringNodes, scopeContext)
        {
            // A null panel view model fails here, because every panel member below reads it.
            this.panelViewModel = panelViewModel ?? throw new ArgumentNullException(nameof(panelViewModel));
        }

        public override EditorContracts.IPanelViewModel PanelViewModel { get => this.panelViewModel; }

        public override IPanelView PanelView => this.panelViewModel.View;

        public override bool IsPanelViewCreated => this.panelViewModel.IsViewCreated;

        public override void Activate(ScopeActivationParameters parameters)
        {
            // The base scope is activated before the panel's OnActivated runs.
            base.Activate(parameters);
            this.PanelViewModel.OnActivated();
        }

        public override void Deactivate(ScopeActivationParameters parameters)
        {
            // The base scope is deactivated before the panel's OnDeactivated runs.
            base.Deactivate(parameters);
            this.PanelViewModel.OnDeactivated();
        }
    }
}
