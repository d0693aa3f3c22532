using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers NodesEditorScopePanelView under.
    /// </summary>
    internal interface NodesEditor : IPanelView
    {
    }
}
