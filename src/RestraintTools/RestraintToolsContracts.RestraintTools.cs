using EditorContracts;

namespace RestraintTools
{
    /// <summary>
    /// The contract the program registers LinearObjectPlacementTool under.
    /// </summary>
    internal interface IRestraintToolCollection : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers RestraintPlacementTool under.
    /// </summary>
    internal interface IRestraintPlacementTool : IEditorTool
    {
    }
}
