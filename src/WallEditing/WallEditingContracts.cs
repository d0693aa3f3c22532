using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace WallEditing
{
    /// <summary>
    /// The contract the program registers SelectWallTool under.
    /// </summary>
    internal interface IWallSelectTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers FaceSelectionTool under (the lateral offset of slab faces).
    /// </summary>
    internal interface FaceTool : IChildWallEditorTool
    {
    }
}
