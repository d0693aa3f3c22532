/*
 * Declares the model display panel view model contract, which joins the scope, view host and panel
 * view model contracts and adds a view-created flag and an activation handler.
 */
using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace ModelDisplayScopes
{
    /// <summary>
    /// The contract the program registers ModelDisplayPanelViewModel under.
    /// </summary>
    internal interface IModelDisplayPanelViewModel : IScopeViewModel<IModelDisplayView>, IViewHost<IModelDisplayView>, IPanelViewModel
    {
        bool IsViewCreated { get; }

        void OnActivated(MeldaZa.Products.Wall.Editor.ModelDisplay.ModelDisplayScopeActivationParameters args);
    }
}
