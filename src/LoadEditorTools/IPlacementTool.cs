using EditorContracts;

namespace LoadEditorTools
{
    /// <summary>
    /// Marks the editor tools that place loads or objects on the model by clicking or dragging.
    /// </summary>
    internal interface IPlacementTool : IEditorTool
    {
    }
}
