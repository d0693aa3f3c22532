using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SplitSlabsTool under.
    /// </summary>
    internal interface LineTool : IChildWallEditorTool
    {
    }
}
