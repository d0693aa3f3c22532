using System;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// The interface for definition element in the wall analytical model
    /// </summary>
    public interface IDefinition
    {
        #region Properties
        /// <summary>
        /// Property will read/write the description for the item.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        string Guid { get; set; }

        #endregion Properties

    }
}
