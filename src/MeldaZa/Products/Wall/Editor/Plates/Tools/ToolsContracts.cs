using jo;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers AddRectangleSlabTool under.
    /// </summary>
    internal interface IRectangleToolHost : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers AddSlabCircleByDiameterTool under.
    /// </summary>
    internal interface IToggleableTool : IEditorTool
    {
    }
}
