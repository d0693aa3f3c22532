using EditorContracts;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    /// <summary>
    /// The contract the program registers MoveGridLineTool under.
    /// </summary>
    internal interface MoveGridLineTool2 : MeldaZa.Products.Wall.Editor.API.IChildWallEditorTool
    {
        bool IsEnabled { get; set; }
    }
}
