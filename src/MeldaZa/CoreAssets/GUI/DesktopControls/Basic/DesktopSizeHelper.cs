using System;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    /// <summary>
    /// Size calculations for pictures placed in a given area.
    /// </summary>
    public static class DesktopSizeHelper
    {
        /// <summary>
        /// Scales <paramref name="size"/> to the largest size with the same aspect ratio that fits in
        /// <paramref name="bounds"/>.
        /// </summary>
        public static Size Fit(Size bounds, Size size)
        {
            if (size.Width <= 0 || size.Height <= 0)
            {
                return new Size(0, 0);
            }

            double scale = Math.Min(bounds.Width / size.Width, bounds.Height / size.Height);
            return new Size(size.Width * scale, size.Height * scale);
        }
    }
}
