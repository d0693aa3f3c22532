/*
 * Defines a scope named "Templates" on a project and takes its panel from an ITemplatesScopeView.
 * Activate and Deactivate run the base scope logic first, then call the view's OnActivated or
 * OnDeactivated.
 */
namespace TemplatesScope
{
    using App.Diagrams;

    using EditorContracts;

    using EditorSupport;

    using MeldaZa.Products.Wall.Editor.Core;

    using WallInfrastructure;

    internal sealed class TemplatesEditorScope : EditorScope, IEditorScope, ITemplatesEditorScope
    {
        private readonly ITemplatesScopeView _view;

        public TemplatesEditorScope(IWallProjectContext project, ITemplatesScopeView view) : base("Templates", project)
        {
            this._view = view;
        }

        /// <summary>
        /// The panel and its created state come from the view object; the scope holds neither
        /// itself.
        /// </summary>
        public override IPanelView PanelView => this._view.View;

        public override bool IsPanelViewCreated => this._view.IsViewCreated;

        public override void Activate(ScopeActivationParameters args)
        {
            base.Activate(args);
            this._view.OnActivated();
        }

        public override void Deactivate(ScopeActivationParameters args)
        {
            base.Deactivate(args);
            this._view.OnDeactivated();
        }
    }
}
