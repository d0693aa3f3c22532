using App.Diagrams;
using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The view of the execute scope's panel (ExecuteEditorScopePanelView).
    /// </summary>
    internal interface IPanelViewHost : IPanelView
    {
    }
}

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers ExecuteEditorScopePanelViewModel under: the panel of
    /// the execute scope.
    /// </summary>
    internal interface IScopeCommandSource : IScopeViewModel<EditorContracts.IPanelViewHost>, WallInfrastructure.IViewHost<EditorContracts.IPanelViewHost>, EditorContracts.IPanelViewModel
    {
        bool IsViewCreated { get; }
    }
}

namespace EditorContracts
{
    /// <summary>
    /// The toolbar of the execute scope (PointingToolController): its pointing tool is opened when
    /// the scope has no active tool.
    /// </summary>
    internal interface EditorToolbar : IActivatableTool
    {
        ToolWrapper PointingWrapper { get; }
    }
}
