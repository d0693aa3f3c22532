namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    /// <summary>
    /// Represents a <c>uniform line load assignment</c> in analytical model.
    /// </summary>
    public interface IUniformLineLoadAssignment
    {
        #region Properties
        /// <summary>
        /// Loading label.
        /// </summary>
        string LoadCase { get; set; }

        /// <summary>
        /// Eccentricity relative to the local z for the x component of the line force.
        /// </summary>
        double Eccentricity { get; set; }

        /// <summary>
        /// X component.
        /// </summary>
        double Wx { get; set; }

        /// <summary>
        /// Y component (in-plane) in plate members; magnitude in frame members.
        /// </summary>
        double Wy { get; set; }

        /// <summary>
        /// Horizontal in-plane (plate) or magnitude (frame element).
        /// </summary>
        double Wz { get; set; }
        #endregion Properties
    }
}
