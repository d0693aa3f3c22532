namespace GridLinesEditorViewModels
{
    /// <summary>
    /// A grid line command the grid panel runs on the grid toolbar.
    /// </summary>
    internal enum GridLineAction
    {
        Move,
        Delete,
    }
}
