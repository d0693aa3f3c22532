using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    /// <summary>
    /// The contract the program registers GridEditorScopePanelView under.
    /// </summary>
    internal interface IGridEditorScopePanelView : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers GridLinesEditorHorizontalView under.
    /// </summary>
    internal interface IGridLinesEditorHorizontalView : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers GridLinesEditorVerticalView under.
    /// </summary>
    internal interface IGridLinesEditorVerticalView
    {
    }
}
