using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace StiffenerEditing
{
    /// <summary>
    /// The contract the program registers StiffenerEditorViewModel under.
    /// </summary>
    internal interface IStiffenerEditorViewModel : IScopeViewModel<IStiffenerEditorView>, IViewHost<IStiffenerEditorView>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}
