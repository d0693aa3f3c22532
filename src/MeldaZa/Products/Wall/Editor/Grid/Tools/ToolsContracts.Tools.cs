using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid.Tools
{
    /// <summary>
    /// The contract the program registers GridEditorScopeToolbarView under.
    /// </summary>
    internal interface IGridEditorScopeToolbarView : IPanelView
    {
    }
}
