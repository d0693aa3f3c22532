/*
 * Declares a sealed horizontal grid-lines editor view that adds only its interface list and an
 * empty constructor to GridLinesEditorView.
 */
using MeldaZa.Products.Wall.Views.Definitions;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    internal sealed class GridLinesEditorHorizontalView : GridLinesEditorView, IDockLayoutHost, IPanelView, IDefinitionView, IGridLinesEditorView, IGridLinesEditorHorizontalView
    {
        public GridLinesEditorHorizontalView()
        {
        }
    }
}
