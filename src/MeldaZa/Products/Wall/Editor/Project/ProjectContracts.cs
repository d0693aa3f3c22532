using App.Diagrams;
using MeldaZa.Products.Wall.Editor.Project;
using WallInfrastructure;
using EditorContracts;

namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers ProjectEditorScopePanelViewModel under.
    /// </summary>
    internal interface IProjectEditorPanel : IScopeViewModel<IProjectEditorScopePanel>, IViewHost<IProjectEditorScopePanel>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}
