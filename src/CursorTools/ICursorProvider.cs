namespace CursorTools
{
    /// <summary>
    /// Marks the editor tools that show their own mouse cursor over the editor.
    /// </summary>
    internal interface ICursorProvider : EditorContracts.IEditorTool
    {
    }
}
