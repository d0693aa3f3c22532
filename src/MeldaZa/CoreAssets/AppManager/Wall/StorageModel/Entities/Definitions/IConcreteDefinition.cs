namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>material definition</c> in analytical model.
    /// </summary>
    public interface IConcreteDefinition : IDefinition
    {
        #region properties
        /// <summary>
        /// Concrete compression strength
        /// </summary>
        double CompressiveStrength { get; set; }

        /// <summary>
        /// Concrete Density and Unit Wiehgt
        /// </summary>
        double DensityAndUnitWeight { get; set; }

        /// <summary>
        /// Concrete Young's Modulus
        /// </summary>
        double YoungModulus { get; set; }

        /// <summary>
        /// Concrete Poisson's ratio
        /// </summary>
        double PoissonRatio { get; set; }

        /// <summary>
        /// This concrete is precast
        /// </summary>
        bool IsPrecast { get; set; }
        #endregion properties
    }
}
