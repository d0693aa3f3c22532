using EditorContracts;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    /// <summary>
    /// Vertical variant of the grid line view; the marker interface lets the vertical view model
    /// receive this view.
    /// </summary>
    internal sealed class GridLinesEditorVerticalView : GridLinesEditorView, IGridLinesEditorVerticalView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridLinesEditorVerticalView" /> class.
        /// </summary>
        public GridLinesEditorVerticalView()
        {
        }
    }
}
