using System.Drawing;

namespace PointComparison
{
    /// <summary>
    /// Represents node render settings.
    /// </summary>
    public sealed class NodeRenderSettings
    {
        /// <summary>
        /// Gets or sets the number of point in circle rendering.
        /// </summary>
        /// <value>
        /// The number of point in circle rendering.
        /// </value>
        public int NumberOfPointInCircleRendering { get; set; } = 40;

        /// <summary>
        /// Gets or sets the selection color.
        /// </summary>
        /// <value>
        /// The selection color.
        /// </value>
        public Color SelectionColor { get; set; }

        /// <summary>
        /// Gets or sets the size of the node.
        /// </summary>
        /// <value>
        /// The size of the node.
        /// </value>
        public float NodeSize { get; set; } = 6;

        /// <summary>
        /// Gets or sets the size of the selected node.
        /// </summary>
        /// <value>
        /// The size of the selected node.
        /// </value>
        public float SelectedNodeSize { get; set; } = 6;
    }
}
