namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>stiffener definition</c> in analytical model.
    /// </summary>
    public interface IStiffenerDefinition : IDefinition
    {
        #region Properties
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

        /// <summary>
        /// Section type assigned to the stiffener.
        /// </summary>
        StiffenerSectionType SectionType { get; set; }

        /// <summary>
        /// Stiffener depth.
        /// </summary>
        double DimensionD { get; set; }

        /// <summary>
        /// Stiffener width.
        /// </summary>
        double DimensionB { get; set; }

        /// <summary>
        /// Side of the stiffener where the flange is located.
        /// </summary>
        StiffenerFlangeProjection FlangeProjection { get; set; }

        /// <summary>
        /// Flange width to the left of the stiffener, facing Local X axis.
        /// </summary>
        double FlangeWidthLeft { get; set; }

        /// <summary>
        /// Flange width to the right of the stiffener, facing Local X axis.
        /// </summary>
        double FlangeWidthRight { get; set; }

        /// <summary>
        /// Flange thickness to the left of the stiffener, facing Local X axis.
        /// </summary>
        double FlangeThicknessLeft { get; set; }

        /// <summary>
        /// Flange thickness to the right of the stiffener, facing Local X axis.
        /// </summary>
        double FlangeThicknessRight { get; set; }

        #endregion Properties
    }
}
