using MeldaZa.Products.Wall.Editor.Grid;

namespace GridLinesEditorViewModels
{
    /// <summary>
    /// The contract the program registers GridLinesEditorVerticalViewModel under.
    /// </summary>
    internal interface IGridLinesEditorHorizontalViewModel : IWallGridScopeContainer<IGridLinesEditorHorizontalView>
    {
        new bool IsValid { get; }
    }

    /// <summary>
    /// The contract the program registers VerticalGridLinesEditorViewModel under.
    /// </summary>
    internal interface IGridLinesEditorVerticalViewModel : IWallGridScopeContainer<IGridLinesEditorVerticalView>
    {
    }
}
