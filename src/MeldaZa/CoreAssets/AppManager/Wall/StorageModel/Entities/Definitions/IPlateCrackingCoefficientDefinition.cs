namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>plate cracking coefficient definition</c> in analytical model.
    /// </summary>
    public interface IPlateCrackingCoefficientDefinition : IDefinition
    {
        #region Properties
        /// <summary>
        /// Multiplier used to adjust the in-plane stiffness of a reinforced wall panel for service-level load combinations.
        /// </summary>
        double ServiceInPlane { get; set; }

        /// <summary>
        /// Multiplier used to adjust the out-of-plane stiffness of a reinforced wall panel for service-level load combinations.
        /// </summary>
        double ServiceOutOfPlane { get; set; }

        /// <summary>
        /// Multiplier used to adjust the in-plane stiffness of a reinforced wall panel for ultimate-level load combinations.
        /// </summary>
        double UltimateInPlane { get; set; }

        /// <summary>
        /// Multiplier used to adjust the out-of-plane stiffness of a reinforced wall panel for ultimate-level load combinations.
        /// </summary>
        double UltimateOutOfPlane { get; set; }
        #endregion Properties
    }
}
