namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers ProjectEditorScopePanelViewModel under.
    /// </summary>
    internal interface IProjectEditorPanel
    {
    }
}
