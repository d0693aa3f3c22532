namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>rebar definition</c> in analytical model.
    /// </summary>
    public interface IReinforcementDefinition : IDefinition
    {
        #region properties
        /// <summary>
        /// Yield Strength
        /// </summary>
        double YieldStrength { get; set; }

        /// <summary>
        /// Young's Modulus
        /// </summary>
        double YoungModulus { get; set; }
        #endregion properties
    }
}
