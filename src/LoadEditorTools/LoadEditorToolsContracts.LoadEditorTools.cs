using EditorContracts;

namespace LoadEditorTools
{
    /// <summary>
    /// The contract the program registers PointLoadTool under.
    /// </summary>
    internal interface IPointLoadTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerTool under.
    /// </summary>
    internal interface ILineLoadTool : IEditorTool
    {
    }
}
