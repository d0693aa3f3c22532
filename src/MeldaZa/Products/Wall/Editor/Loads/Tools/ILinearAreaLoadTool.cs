
namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadTool under.
    /// </summary>
    internal interface ILinearAreaLoadTool : IEditorTool
    {
    }
}
