using jo;

namespace Wall.Editor.MoveTool
{
    /// <summary>
    /// The contract the program registers SelectionCommandsViewModel under.
    /// </summary>
    internal interface ISelectionCommands
    {
    }

    /// <summary>
    /// The contract the program registers MoveObjectsTool under.
    /// </summary>
    internal interface MoveModelTool : IEditorTool
    {
        bool IsEnabled { get; set; }
    }

    /// <summary>
    /// The contract the program registers MoveTool2 under.
    /// </summary>
    internal interface ModelCopyTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers VerticalAlignmentTool under.
    /// </summary>
    internal interface SolidTool : IEditorTool
    {
    }
}
