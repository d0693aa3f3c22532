namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
    /// <summary>
    /// Represents a <c> support definition</c> in analytical model.
    /// </summary>
    public interface ISupportDefinition : IDefinition
    {
        #region properties
        /// <summary>
        /// Dx support
        /// </summary>
        bool Dx { get; set; }

        /// <summary>
        /// Dy support
        /// </summary>
        bool Dy { get; set; }

        /// <summary>
        /// Dz support
        /// </summary>
        bool Dz { get; set; }

        /// <summary>
        /// Rx support
        /// </summary>
        bool Rx { get; set; }

        /// <summary>
        /// Ry support
        /// </summary>
        bool Ry { get; set; }

        /// <summary>
        /// Rz support
        /// </summary>
        bool Rz { get; set; }


        #endregion properties
    }
}
