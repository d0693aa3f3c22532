namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    /// <summary>
    /// Represents a <c>linear area load assignment</c> in analytical model.
    /// </summary>
    public interface ILinearAreaLoadAssignment
    {
        #region Properties

        /// <summary>
        /// Loading label.
        /// </summary>
        string LoadCase { get; set; }

        /// <summary>
        /// Top Y.
        /// </summary>
        double TopY { get; set; }

        /// <summary>
        /// Top Local X Load.
        /// </summary>
        double TopWx { get; set; }

        /// <summary>
        /// Top Local Y Load.
        /// </summary>
        double TopWy { get; set; }

        /// <summary>
        /// Top vertical load.
        /// </summary>
        double TopWz { get; set; }

        /// <summary>
        /// Bottom Y.
        /// </summary>
        double BottomY { get; set; }

        /// <summary>
        /// Bottom Local X Load.
        /// </summary>
        double BottomWx { get; set; }

        /// <summary>
        /// Bottom Local Y Load.
        /// </summary>
        double BottomWy { get; set; }

        /// <summary>
        /// Bottom vertical load.
        /// </summary>
        double BottomWz { get; set; }

        #endregion Properties
    }
}
