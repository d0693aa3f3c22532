namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>stiffener cracking coefficient definition</c> in analytical model.
    /// </summary>
    public interface IStiffenerCrackingCoefficientDefinition : IDefinition
    {
        #region Properties
        /// <summary>
        /// Multiplier used to reduce area for stiffeners under service level combinations.
        /// </summary>
        double Area { get; set; }

        /// <summary>
        /// Multiplier used to reduce in-plane moment of inertia for stiffeners under service level combinations.
        /// </summary>
        double InertiaY { get; set; }

        /// <summary>
        /// Multiplier used to reduce out-of-plane moment of inertia for stiffeners under service level combinations.
        /// </summary>
        double InertiaZ { get; set; }

        /// <summary>
        /// Multiplier used to reduce torsion for stiffeners under service level combinations.
        /// </summary>
        double Torsion { get; set; }
        #endregion Properties
    }
}
