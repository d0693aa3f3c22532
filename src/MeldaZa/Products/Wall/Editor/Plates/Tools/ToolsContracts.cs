using App.Diagrams;
using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers AddRectangleSlabTool under.
    /// </summary>
    internal interface IRectangleToolHost : IEditorTool
    {
    }
}
