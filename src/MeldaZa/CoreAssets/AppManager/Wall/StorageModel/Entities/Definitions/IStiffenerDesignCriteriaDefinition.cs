namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>stiffener design criteria</c> for sound wall.
    /// </summary>
    public interface IStiffenerDesignCriteriaDefinition : IDefinition
    {
        #region Properties
        /// <summary>
        /// Reinforcement layout defined for the stiffener.
        /// </summary>
        StiffenerReinforcementLayout Layout { get; set; }

        /// <summary>
        /// Longitudinal reinforcement cover for sides parallel to the work plane.
        /// </summary>
        double CoverLongitudinalLeftRight { get; set; }

        /// <summary>
        /// Longitudinal reinforcement cover for sides perpendicular to the work plane.
        /// </summary>
        double CoverLongitudinalFrontBack { get; set; }

        /// <summary>
        /// Transverse reinforcement cover for sides parallel to the work plane.
        /// </summary>
        double CoverTransverseLeftRight { get; set; }

        /// <summary>
        /// Transverse reinforcement cover for sides perpendicular to the work plane.
        /// </summary>
        double CoverTransverseFrontBack { get; set; }

        /// <summary>
        /// Minimum steel reinforcement ratio permitted in the stiffener.
        /// </summary>
        double MinReinforcementRatio { get; set; }

        /// <summary>
        /// Maximum steel reinforcement ratio permitted in the stiffener.
        /// </summary>
        double MaxReinforcementRatio { get; set; }
        #endregion Properties
    }
}
