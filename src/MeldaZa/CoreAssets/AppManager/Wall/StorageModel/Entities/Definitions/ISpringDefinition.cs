namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c>spring definition</c> in analytical model.
    /// </summary>
    public interface ISpringDefinition : IDefinition
    {
        #region properties
        /// <summary>
        /// Rotational stiffness
        /// </summary>
        double Rx { get; set; }

        /// <summary>
        /// Rotational stiffness
        /// </summary>
        double Ry { get; set; }

        /// <summary>
        /// Rotational stiffness
        /// </summary>
        double Rz { get; set; }

        /// <summary>
        /// Lateral stiffness
        /// </summary>
        double Dx { get; set; }

        /// <summary>
        /// Lateral stiffness
        /// </summary>
        double Dy { get; set; }

        /// <summary>
        /// Lateral stiffness
        /// </summary>
        double Dz { get; set; }
        #endregion properties
    }
}
