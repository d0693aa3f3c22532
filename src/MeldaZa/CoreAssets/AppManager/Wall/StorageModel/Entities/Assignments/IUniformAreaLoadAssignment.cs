namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    /// <summary>
    /// Represents a <c>uniform area load assignment</c> in analytical model.
    /// </summary>
    public interface IUniformAreaLoadAssignment
    {
        #region Properties
        /// <summary>
        /// Loading label.
        /// </summary>
        string LoadCase { get; set; }

        /// <summary>
        /// Local X Load.
        /// </summary>
        double Wx { get; set; }

        /// <summary>
        /// Local Y Load.
        /// </summary>
        double Wy { get; set; }

        /// <summary>
        /// Vertical load.
        /// </summary>
        double Wz { get; set; }
        #endregion Properties
    }
}
