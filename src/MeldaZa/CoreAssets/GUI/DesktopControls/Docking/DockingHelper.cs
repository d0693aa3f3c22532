using System.Windows;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    /// <summary>
    /// Size and place of a pane's floating window.
    /// </summary>
    public static class DockingHelper
    {
        public static void SetFloatingSize(RadPane pane, Size size)
        {
            RadDocking.SetFloatingSize(pane, size);
        }

        /// <summary>
        /// Places the floating window of the pane in the middle of the owner window; without an
        /// owner the location is left as it is.
        /// </summary>
        public static void PositionFloatingInCenter(Window owner, RadPane pane, Size size)
        {
            if (owner == null)
            {
                return;
            }

            double left = owner.Left + (owner.ActualWidth - size.Width) / 2;
            double top = owner.Top + (owner.ActualHeight - size.Height) / 2;
            RadDocking.SetFloatingLocation(pane, new Point(left, top));
        }
    }
}
