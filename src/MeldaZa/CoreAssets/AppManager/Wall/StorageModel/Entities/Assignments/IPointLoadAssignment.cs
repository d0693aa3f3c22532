namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    /// <summary>
    /// Represents a <c>point load assignment</c> in analytical model.
    /// </summary>
    public interface IPointLoadAssignment
    {
        #region Properties
        /// <summary>
        /// Loading Label.
        /// </summary>
        string LoadCase { get; set; }

        /// <summary>
        /// Vertical load applied to the node From that zero loading point.
        /// </summary>
        double Ez { get; set; }

        /// <summary>
        /// X component of nodal horizontal load in global direction.
        /// </summary>
        double Px { get; set; }

        /// <summary>
        /// Y component of nodal horizontal load in global direction.
        /// </summary>
        double Py { get; set; }

        /// <summary>
        /// Vertical load, positive in Z direction.
        /// </summary>
        double Pz { get; set; }

        /// <summary>
        /// X component of moment.
        /// </summary>
        double Mx { get; set; }

        /// <summary>
        /// Y Component of moment.
        /// </summary>
        double My { get; set; }

        /// <summary>
        /// Z component of moment.
        /// </summary>
        double Mz { get; set; }
        #endregion Properties
    }
}
