/*
 * Code-behind for the circle-on-diameter tool's options panel, which builds its markup-defined
 * controls when constructed.
 */
using MeldaZa.CoreAssets.GUI.Framework.Tools.Infrastructure;

namespace MeldaZa.CoreAssets.GUI.Framework.Tools.Geometry.DrawCircleOnDiameter
{
    public sealed partial class DrawCircleOnDiameterOptionsView : ToolOptionsViewBase, IDrawCircleOnDiameterOptionsView {
        public DrawCircleOnDiameterOptionsView() {
            // Loads the XAML-declared content; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
