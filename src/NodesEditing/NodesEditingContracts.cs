using App.Diagrams;
using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers AddNodesPanelViewModel under.
    /// </summary>
    internal interface INodesScopePanelViewModel : IScopeViewModel<NodesEditor>, IViewHost<NodesEditor>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}
