using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Restraints
{
    /// <summary>
    /// The contract the program registers RestraintsEditorScopePanelView under.
    /// </summary>
    internal interface RestraintsPanelView : IPanelView
    {
    }
}
