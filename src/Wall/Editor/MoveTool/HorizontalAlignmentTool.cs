using EditorContracts;
using SelectScopeViewModels;
using MeldaZa.Products.Wall.Editor.API;

namespace Wall.Editor.MoveTool;

/// <summary>
/// Alignment tool with Horizontal set to true; everything else comes from AlignmentToolBase.
/// </summary>
internal sealed class HorizontalAlignmentTool : AlignmentToolBase, IEditorTool, IChildWallEditorTool, HorizontalNodesAlignmentTool
{
    public HorizontalAlignmentTool(ToolServices services, SelectStateInvalidator selectionStateInvalidator)
        : base(services, selectionStateInvalidator)
    {
        Horizontal = true;
    }
}
