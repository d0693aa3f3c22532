namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>plate design criteria</c> for sound wall.
    /// </summary>
    public interface IPlateDesignCriteriaDefinition : IDefinition
    {
        #region Properties
        /// <summary>
        /// Number of curtains.
        /// </summary>
        Courtains Courtains { get; set; }

        /// <summary>
        /// allow one courtain reinforcement in thick walls.
        /// thickness(t) is defined to be thick if
        /// 2 * max(cover.top, cover.bottom, cover.left, cover.right)+2 * maxBarDiameter + maxBarDiameter + 1
        /// 2 * (max bar dia + max (t, b, l, r)) + max bar dia + 1
        /// </summary>
        bool AllowOneCourtainInThickWalls { get; set; }

        /// <summary>
        /// Minimum reinforcement as a percent of section gross area in local x-direction.
        /// </summary>
        double ReinforcementMinRatioHorizontal { get; set; }

        /// <summary>
        /// Minimum reinforcement as a percent of section gross area in local y-direction.
        /// </summary>
        double ReinforcementMinRatioVertical { get; set; }

        /// <summary>
        /// Maximum reinforcement as a percent of section gross area in local x-direction.
        /// </summary>
        double ReinforcementMaxRatioHorizontal { get; set; }

        /// <summary>
        /// Maximum reinforcement as a percent of section gross area in local Y-direction.
        /// </summary>
        double ReinforcementMaxRatioVertical { get; set; }

        /// <summary>
        /// Allow Minimum Ratio Below Code
        /// </summary>
        bool AllowMinimumRatioBelowCode { get; set; }

        /// <summary>
        /// Back Court Location Horizontal
        /// </summary>
        double BackCourtainLocationHorizontal { get; set; }

        /// <summary>
        /// Back Court Location Vertical
        /// </summary>
        double BackCourtainLocationVertical { get; set; }

        /// <summary>
        /// Front Court Location Horizontal
        /// </summary>
        double FrontCourtainLocationHorizontal { get; set; }

        /// <summary>
        /// Front Court Location Vertical
        /// </summary>
        double FrontCourtainLocationVertical { get; set; }
        #endregion Properties
    }
}
