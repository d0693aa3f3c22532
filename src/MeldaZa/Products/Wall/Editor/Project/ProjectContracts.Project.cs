using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Project
{
    /// <summary>
    /// The contract the program registers ProjectEditorScopePanelView under.
    /// </summary>
    internal interface IProjectEditorScopePanel : IPanelView
    {
    }
}
