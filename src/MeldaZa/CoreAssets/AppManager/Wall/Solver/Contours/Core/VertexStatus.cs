namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core
{
    /// <summary>
    /// The status of the vertex with respect to the curve.
    /// </summary>
    internal enum VertexStatus
    {
        /// <summary>
        /// The vertex is below the contour level.
        /// </summary>
        Below,

        /// <summary>
        /// The vertex is on the contour level.
        /// </summary>
        Within,

        /// <summary>
        /// The vertex is above the contour level.
        /// </summary>
        Above
    }
}
