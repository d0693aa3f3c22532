using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering;

namespace PointComparison
{
    /// <summary>
    /// Holds cached render data.
    /// </summary>
    public sealed class RenderDataCache
    {
        /// <summary>
        /// Gets or sets the snapping cache node points.
        /// </summary>
        /// <value>
        /// The snapping cache node points.
        /// </value>
        public List<INode> SnappingCacheNodePoints { get; set; } = new List<INode>();

        /// <summary>
        /// Gets or sets all linear objects.
        /// </summary>
        /// <value>
        /// All linear objects.
        /// </value>
        public List<ILinearObject> LinearObjects { get; set; } = new List<ILinearObject>();

        /// <summary>
        /// Gets or sets the workspace bounding box.
        /// </summary>
        /// <value>
        /// The workspace bounding box.
        /// </value>
        public BoundingBoxData WorkspaceBoundingBox { get; set; } = new BoundingBoxData();

        /// <summary>
        /// Gets or sets the model bounding box position.
        /// </summary>
        /// <value>
        /// The model bounding box position.
        /// </value>
        public BoundingBoxData ModelBoundingBox { get; set; } = new BoundingBoxData();

        /// <summary>
        /// Gets or sets the Max of the model bounding box dimensions.
        /// </summary>
        /// <value>
        /// The Max of the model bounding box dimensions.
        /// </value>
        public double MaxModelDimension { get; set; }

        /// <summary>
        /// Gets all grid lines.
        /// </summary>
        /// <value>
        /// All grid lines.
        /// </value>
        public List<IGridLine> GridLines { get; } = new List<IGridLine>();

        /// <summary>
        /// Gets or sets grid lines segments.
        /// </summary>
        /// <value>
        /// The grid lines segments.
        /// </value>
        public Dictionary<IGridLine, GridLineSegment> GridLinesSegments { get; set; } = new Dictionary<IGridLine, GridLineSegment>();

        /// <summary>
        /// Gets or sets the selected grid lines.
        /// </summary>
        /// <value>
        /// The selected grid lines.
        /// </value>
        public HashSet<IGridLine> SelectedGridLines { get; set; } = new HashSet<IGridLine>();

        /// <summary>
        /// Gets or sets a value indicating whether the grid is hidden.
        /// </summary>
        /// <value>
        /// <c>true</c> if the grid is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool HideGrid { get; set; }

        /// <summary>
        /// Clear all render data.
        /// </summary>
        public void ClearAll()
        {
            // Clears the lists and sets but keeps every instance, so callers holding a reference
            // see them empty.
            SnappingCacheNodePoints.Clear();
            LinearObjects.Clear();
            GridLines.Clear();
            GridLinesSegments.Clear();
            SelectedGridLines.Clear();
        }
    }
}
