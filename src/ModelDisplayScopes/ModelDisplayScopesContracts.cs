using App.Diagrams;
using WallInfrastructure;
using jo;

namespace ModelDisplayScopes
{
    /// <summary>
    /// The contract the program registers ModelDisplayPanelViewModel under.
    /// </summary>
    internal interface IModelDisplayPanelViewModel : IScopeViewModel<IModelDisplayView>, IViewHost<IModelDisplayView>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}
