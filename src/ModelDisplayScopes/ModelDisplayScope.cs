/*
 * Registers the model display as an editor scope titled with the localized model display string.
 * It forwards activation and deactivation to the panel view model, which also supplies the panel
 * view and whether that view exists yet.
 */
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.ModelDisplay;
using MeldaZa.Products.Wall.Viewports.API;
using WallInfrastructure;

namespace ModelDisplayScopes
{
    internal sealed class ModelDisplayScope : EditorScope, IEditorScope, IModelDisplayScope
    {
        private readonly IModelDisplayPanelViewModel m_PanelViewModel;

        public ModelDisplayScope(IWallProjectContext services, IModelDisplayPanelViewModel modelDisplayScopePanelViewModel) : base(Strings.StringModelDisplay, services)
        {
            m_PanelViewModel = modelDisplayScopePanelViewModel;
        }

        public override IPanelViewModel PanelViewModel
        {
            get
            {
                return m_PanelViewModel;
            }
        }

        public override IPanelView PanelView
        {
            get
            {
                return m_PanelViewModel.View;
            }
        }

        public override bool IsPanelViewCreated
        {
            get
            {
                return m_PanelViewModel.IsViewCreated;
            }
        }

        public override void Activate(ScopeActivationParameters args)
        {
            base.Activate(args);
            // The as cast passes null for any other parameter type, and the panel treats null as
            // no extrude and no 3D switch.
            m_PanelViewModel.OnActivated(args as ModelDisplayScopeActivationParameters);
        }

        public override void Deactivate(ScopeActivationParameters args)
        {
            base.Deactivate(args);
            PanelViewModel.OnDeactivated();
        }

        public override string GetViewportTitle(IViewport vp)
        {
            var editor = vp as IModelEditorViewport;
            // A viewport that renders with Extrude gets the model view title with an extrude
            // suffix; every other viewport uses the base title.
            if (editor != null && editor.EditorContext.RenderOptions.Extrude)
            {
                return Strings.StringModelView + " (" +  Strings.StringExtrude + ")";
            }

            return base.GetViewportTitle(vp);
        }
    }
}
