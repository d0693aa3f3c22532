using EditorContracts;

namespace App.NodeTools
{
    /// <summary>
    /// The contract the program registers NodePlacementScope under.
    /// </summary>
    internal interface INodeTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers LinearMultipleNodesTool under.
    /// </summary>
    internal interface ILinearNodesTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers CircularMultipleNodesTool under.
    /// </summary>
    internal interface ICircularNodesTool : IEditorTool
    {
    }
}
