using App.Restraints.Editors;

namespace MeldaZa.Products.Wall.Editor.Nodes
{
    /// <summary>
    /// The nodes properties view (NodesPropertiesEditor), with the restraints view it hosts.
    /// </summary>
    internal interface INodesPropertiesEditor
    {
        IRestraintsPropertiesView RestraintsPropertiesEditor { get; }
    }
}
