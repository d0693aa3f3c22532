/*
 * Alignment tool for vertical alignment: it sets the inherited Horizontal flag to false, and all
 * other behavior comes from AlignmentToolBase.
 */
using EditorContracts;
using SelectScopeViewModels;
using MeldaZa.Products.Wall.Editor.API;

namespace Wall.Editor.MoveTool;

internal sealed class VerticalAlignmentTool : AlignmentToolBase, IEditorTool, IChildWallEditorTool, SolidTool
{
    public VerticalAlignmentTool(ToolServices services, SelectStateInvalidator selectionStateInvalidator)
        : base(services, selectionStateInvalidator)
    {
        Horizontal = false;
    }

}
