namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Different reinforcement layouts available for stiffener.
    /// </summary>
    public enum StiffenerReinforcementLayout
    {
        /// <summary>
        /// Stiffener with reinforcement in parallel to the wall.
        /// </summary>
        ParallelToWall,
        /// <summary>
        /// Stiffener with reinforcement in normal to the wall.
        /// </summary>
        NormalToWall,
        /// <summary>
        /// Stiffener with rectangular reinforcement.
        /// </summary>
        Rectangular,
        /// <summary>
        /// Stiffener with circular reinforcement.
        /// </summary>
        Circular
    }
}
