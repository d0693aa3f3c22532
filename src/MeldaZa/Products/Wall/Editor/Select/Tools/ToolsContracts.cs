using jo;

namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers MergeSlabsTool under.
    /// </summary>
    internal interface MergeSlabsTool2 : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers MirrorModelTool under.
    /// </summary>
    internal interface MirrorModelTool2 : IEditorTool
    {
    }
}
