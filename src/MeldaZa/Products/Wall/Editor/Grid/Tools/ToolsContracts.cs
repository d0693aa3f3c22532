using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers SelectGridLineTool under.
    /// </summary>
    internal interface IGridToolOptions : IEditorTool
    {
    }
}
