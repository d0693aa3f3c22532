/*
 * Holds the grid display switches and the label size.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererOptions
    {
        public double LabelSize { get; set; }
        public bool ShowGrid { get; set; }
        public bool ShowGridDimensions { get; set; }
        public bool ShowGridLabels { get; set; }
        public bool ShowUnits { get; set; }

        /// <summary>
        /// Overwrites all five properties of the target in place. A null target throws
        /// NullReferenceException at the first assignment.
        /// </summary>
        public void CopyTo(GridRendererOptions options)
        {
            options.ShowGrid = ShowGrid;
            options.ShowGridDimensions = ShowGridDimensions;
            options.ShowGridLabels = ShowGridLabels;
            options.ShowUnits = ShowUnits;
            options.LabelSize = LabelSize;
        }
    }
}
