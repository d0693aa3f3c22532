/*
 * Holds the editor-side values the grid renderer draws with: the layer names for grid lines,
 * labels, dimensions and total dimensions, the label and dimension style name, the default font,
 * the grid's Z level and the selection colour.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Units;
using Colors = System.Windows.Media.Colors;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererSharedEyeshotEditorData : IGridRendererSharedEyeshotEditorData
    {
        public string GridLayer { get; set; }
        public string GridLabelAndDimensionStyle { get; set; }
        public string DimensionsLayer { get; set; }
        public string GridLabelsLayer { get; set; }
        public string TotalDimensionsLayer { get; set; }
        public string DefaultFontName { get; set; }
        public double GridZ { get; set; }
        /// <summary>
        /// This is a System.Drawing.Color, unlike the WPF colours in GridRendererLineSettings.
        /// </summary>
        public System.Drawing.Color SelectionColor { get; set; }
    }
}
