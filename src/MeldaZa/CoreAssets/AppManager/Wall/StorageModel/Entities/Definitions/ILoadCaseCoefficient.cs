namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a load factor.
    /// </summary>
    public interface ILoadCaseCoefficient
    {
        #region properties
        /// <summary>
        /// Load case identifier.
        /// </summary>
        string LoadCase { get; set; }

        /// <summary>
        /// Load combination coefficient.
        /// </summary>
        double Coefficient { get; set; }

        /// <summary>
        /// Load combination unique identifier.
        /// </summary>
        string Guid { get; set; }
        #endregion properties
    }
}
