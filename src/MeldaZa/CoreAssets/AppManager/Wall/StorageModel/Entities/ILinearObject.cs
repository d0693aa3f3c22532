using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;

    /// <summary>
    /// Represents a <c>linear object</c>.
    /// </summary>
    public interface ILinearObject
    {
        #region Properties

        /// <summary>
        /// Represents the starting point of the linear object.
        /// </summary>
        Point StartPoint { get; set; }

        /// <summary>
        /// Represents the end point of the linear object.
        /// </summary>
        Point EndPoint { get; set; }

        /// <summary>
        /// Represents the linear object assignments.
        /// </summary>
        ILinearObjectAssignments Assignments { get; }

        #endregion Properties
    }
}
