using App.Diagrams;
using MeldaZa.Products.Wall.Viewports.API;
using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// An editing scope of the model editor (project, grid, plates, loads...): its panel, and the
    /// activation the scopes manager drives (implemented by MeldaZa.Products.Wall.Editor.Core.EditorScope).
    /// </summary>
    internal interface IEditorScope
    {
        IPanelViewModel PanelViewModel { get; }

        IPanelView PanelView { get; }

        /// <summary>
        /// The scope's toolbar, shown under the ribbon while the scope is active (null: none).
        /// </summary>
        IPanelView ToolBarView { get; }

        bool IsActive { get; }

        /// <summary>
        /// Gets whether activating the scope changes what the viewports show.
        /// </summary>
        bool AffectsCurrentDisplay { get; }

        void ExpandPanelItems();

        string GetViewportTitle(IViewport viewport);

        bool CanActivate(ScopeActivationParameters parameters);

        bool CanDeactivate(ScopeActivationParameters parameters);

        void Activate(ScopeActivationParameters parameters);

        void Deactivate(ScopeActivationParameters parameters);
    }
}
