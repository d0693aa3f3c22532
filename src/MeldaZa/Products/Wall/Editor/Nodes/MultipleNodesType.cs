/*
 * Chooses whether several nodes are placed by count or by spacing.
 */
namespace MeldaZa.Products.Wall.Editor.Nodes
{
    public enum MultipleNodesType
    {
        NodesCount,
        NodesSpacing
    }
}
