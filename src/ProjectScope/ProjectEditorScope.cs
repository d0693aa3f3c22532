/*
 * Editor scope for the project, labelled with the localized project string and bound to a project
 * context. Its panel state and view come straight from the injected panel view model. Activation
 * and deactivation run the base scope logic first and then tell the panel, so the panel reacts
 * only after the scope's own state has changed.
 */
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using MeldaZa.Products.Wall.Editor.Core;
using WallInfrastructure;

namespace ProjectScope
{
    internal sealed class ProjectEditorScope : EditorScope, IEditorScope, IProjectEditorScope
    {
        private readonly IProjectEditorPanel projectScopePanelViewModel;

        public ProjectEditorScope(IWallProjectContext projectContext, IProjectEditorPanel projectScopePanelViewModel)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringProject, projectContext)
        {
            this.projectScopePanelViewModel = projectScopePanelViewModel;
        }
        #region EditorScope
        public override bool IsPanelViewCreated
        {
            get {
                // Reports whether the panel's view exists yet, so callers can avoid forcing the
                // view into being just to ask.
                return projectScopePanelViewModel.IsViewCreated;
            }
        }
        public override IPanelViewModel PanelViewModel 
        { 
            get {
                return projectScopePanelViewModel;
            }
        }
        public override IPanelView PanelView
        {
            get {
                return projectScopePanelViewModel.View;
            }
        }


        public override void Activate(ScopeActivationParameters parameters)
        {
            base.Activate(parameters);
            // Called after base.Activate so the panel sees the scope already active.
            projectScopePanelViewModel.OnActivated();
        }

        public override void Deactivate(ScopeActivationParameters parameters)
        {
            base.Deactivate(parameters);
            // Mirrors Activate: the base scope is deactivated before the panel is told.
            projectScopePanelViewModel.OnDeactivated();
        }
        #endregion
    }
}
