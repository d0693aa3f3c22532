namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>plate definition</c> in analytical model.
    /// </summary>
    public interface IPlateDefinition : IDefinition
    {
        #region Properties
        /// <summary>
        /// Wall section thickness.
        /// </summary>
        double Thickness { get; set; }

        /// <summary>
        /// Concrete label.
        /// </summary>
        string ConcreteLabel { get; set; }

        /// <summary>
        /// Reinforcement label.
        /// </summary>
        string ReinforcementLabel { get; set; }

        /// <summary>
        /// Design criteria label.
        /// </summary>
        string DesignCriteriaLabel { get; set; }

        /// <summary>
        /// Cracking coefficients label.
        /// </summary>
        string CrackingCoefficientsLabel { get; set; }
        #endregion Properties
    }
}
