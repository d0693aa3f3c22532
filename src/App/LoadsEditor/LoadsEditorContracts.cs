using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace App.LoadsEditor
{
    /// <summary>
    /// The contract the program registers LoadsPanelViewModel under.
    /// </summary>
    internal interface ILoadsPanelViewModel : IScopeViewModel<ILoadsPanelView>, IViewHost<ILoadsPanelView>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}
