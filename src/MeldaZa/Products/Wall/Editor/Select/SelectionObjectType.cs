/*
 * Names the object kinds a selection can target: nodes, slabs or linear objects.
 */
namespace MeldaZa.Products.Wall.Editor.Select
{
    public enum SelectionObjectType
    {
        Nodes,
        Slabs,
        LinearObjects
    }
}
