namespace GridLinesEditorViewModels
{
    /// <summary>
    /// The contract the program registers GridLinesEditorVerticalViewModel under.
    /// </summary>
    internal interface IGridLinesEditorHorizontalViewModel
    {
    }

    /// <summary>
    /// The contract the program registers VerticalGridLinesEditorViewModel under.
    /// </summary>
    internal interface IGridLinesEditorVerticalViewModel
    {
    }
}
