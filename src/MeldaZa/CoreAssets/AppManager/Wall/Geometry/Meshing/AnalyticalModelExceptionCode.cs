namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// Class that defines the analytical model exception reason code.
    /// </summary>
    public enum AnalyticalModelExceptionCode
    {
        /// <summary>
        /// Joint was with points count less than required.
        /// </summary>
        JointNotFound,
        /// <summary>
        /// Number of generated elements have been exceeded the maximum element count.
        /// </summary>
        NumberOfElementsExceeded,
        /// <summary>
        /// The active load case is a unknown.
        /// </summary>
        UnknownLoadCase,
        /// <summary>
        /// Exceeds the program capacity.
        /// </summary>
        ProgramCapacityExceeded,
        /// <summary>
        /// Internal error in meshing algorthim closed contour not found.
        /// </summary>
        InternalError,
        /// <summary>
        /// Exceeded the number of allowable mesh fineness calculations
        /// </summary>
        MeshToComplex
    }
}
