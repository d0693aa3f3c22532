using System.Drawing;
using devDept.Eyeshot;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// This ToolBarSeparator is a fixed version of the original one provided by Eyeshot.
    /// </summary>
    internal sealed class CustomToolbarSeparator : ToolBarButton
    {
        /// <summary>
        /// The brush lives as long as the separator and is never disposed.
        /// </summary>
        private readonly Brush brush = new SolidBrush(Color.FromArgb(255, 204, 206, 219));

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public CustomToolbarSeparator()
        {
            StyleMode = styleType.Separator;
        }

        protected override void DrawImage(Graphics g, Workspace workspace, int x, int y, int width, int height)
        {
            // The bar is drawn at a fixed x of 14 and is 6 pixels wide; the x argument is ignored.
            g.FillRectangle(brush, 14, y, 6, height);
        }
    }
}
