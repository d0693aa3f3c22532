using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;

namespace PointComparison
{
    /// <summary>
    /// Holds cached plate geometry.
    /// </summary>
    public sealed class GeometryCache
    {
        /// <summary>
        /// Gets or sets the plates.
        /// </summary>
        /// <value>
        /// The plates.
        /// </value>
        public Dictionary<int, ShapeGeometry> Plates { get; set; } = new Dictionary<int, ShapeGeometry>();

        /// <summary>
        /// Gets or sets solids centroids.
        /// </summary>
        /// <value>
        /// The solids centroids.
        /// </value>
        public Dictionary<int, CentroidInfo> SolidsCentroids { get; set; } = new Dictionary<int, CentroidInfo>();

        /// <summary>
        /// Clear the plates.
        /// </summary>
        public void ClearPlates()
        {
            // Only the plates are cleared. The solid centroids are kept.
            Plates.Clear();
        }
    }
}
