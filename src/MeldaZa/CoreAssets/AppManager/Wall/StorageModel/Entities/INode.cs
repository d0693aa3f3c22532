using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;

    /// <summary>
    /// Represents a <c>node</c> in analytical model.
    /// </summary>
    public interface INode
    {
        #region Properties

        /// <summary>
        /// Node id.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Location of the node.
        /// </summary>
        Point Location { get; set; }

        /// <summary>
        /// Node Assignments
        /// </summary>
        INodeAssignments NodeAssignments { get; }
        #endregion Properties
    }
}
