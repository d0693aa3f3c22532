using jo;

namespace WallEditing
{
    /// <summary>
    /// The contract the program registers SelectWallTool under.
    /// </summary>
    internal interface IWallSelectTool : IEditorTool
    {
    }
}
