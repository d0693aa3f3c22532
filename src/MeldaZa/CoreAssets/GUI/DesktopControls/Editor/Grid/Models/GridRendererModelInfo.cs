/*
 * Holds how far grid lines extend vertically and horizontally, and where the vertical and
 * horizontal labels are placed.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererModelInfo
    {
        public double EdgeExtensionVertical { get; set; }
        public double EdgeExtensionHorizontal { get; set; }
        public GridRendererVerticalLocation VerticalLabelsLocation { get; set; }
        public GridRendererHorizontalLocation HorizontalLabelsLocation { get; set; }

    }
}
