/*
 * Names the scopes the display options cover: one per drawn object kind, plus scopes for
 * execution, contours, diagrams, results, selection, the project and non-drawing work.
 */
namespace MeldaZa.Products.Wall.ViewModels.DisplayOptions
{
    public enum ScopeType
    {
        Grids,
        Nodes,
        Plates,
        Stiffeners,
        PointLoads,
        UniformAreaLoads,
        LinearAreaLoads,
        LinearLoads,
        NodalRestraints,
        LinearRestraints,
        Execute,
        Contours,
        Diagrams,
        ModelDisplay,
        Select,
        Project,
        NonDrawingScope,
        Results
    }
}
