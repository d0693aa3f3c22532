using jo;

namespace jo
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadTool under.
    /// </summary>
    internal interface ILinearAreaLoadTool : IEditorTool
    {
    }
}
