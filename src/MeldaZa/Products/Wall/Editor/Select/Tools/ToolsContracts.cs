using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers MergeSlabsTool under.
    /// </summary>
    internal interface MergeSlabsTool2 : IChildWallEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers MirrorModelTool under.
    /// </summary>
    internal interface MirrorModelTool2 : IChildWallEditorTool
    {
    }
}
