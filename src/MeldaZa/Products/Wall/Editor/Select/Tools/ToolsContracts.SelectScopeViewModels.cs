using jo;

namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SplitSlabsTool under.
    /// </summary>
    internal interface LineTool : IEditorTool
    {
    }
}
