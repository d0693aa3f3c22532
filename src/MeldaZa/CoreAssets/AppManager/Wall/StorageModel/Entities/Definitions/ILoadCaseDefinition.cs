namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>load case definition</c> in analytical model.
    /// </summary>
    public interface ILoadCaseDefinition : IDefinition
    {
        #region properties
        /// <summary>
        /// Load Case
        /// </summary>
        string Case { get; set; }

        /// <summary>
        /// Given load case type.
        /// </summary>
        LoadCaseType LoadCaseType { get; set; }

        /// <summary>
        /// True if self weight is included; otherwise False.
        /// </summary>
        bool IsSelfWeightIncluded { get; set; }
        #endregion properties
    }
}
