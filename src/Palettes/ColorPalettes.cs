/*
 * Holds two fixed seven-color palettes, a strong one and a softer one, and looks colors up by
 * index. Any index outside 0 to 6 returns null.
 */
using System.Collections.Generic;
using System.Drawing;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace Palettes
{
    internal static class ColorPalettes
    {
        private static readonly List<Color> StrongColors = new List<Color>
        {
            Color.FromArgb(255, 165, 200, 255),
            Color.FromArgb(255, 159, 235, 167),
            Color.FromArgb(255, 242, 237, 97),
            Color.FromArgb(255, 255, 191, 191),
            Color.FromArgb(255, 166, 107, 255),
            Color.FromArgb(255, 85, 166, 48),
            Color.FromArgb(255, 253, 107, 107),
        };

        private static readonly List<Color> SoftColors = new List<Color>
        {
            Color.FromArgb(255, 196, 209, 233),
            Color.FromArgb(255, 192, 229, 195),
            Color.FromArgb(255, 233, 233, 189),
            Color.FromArgb(255, 226, 208, 208),
            Color.FromArgb(255, 205, 180, 219),
            Color.FromArgb(255, 145, 187, 166),
            Color.FromArgb(255, 255, 164, 164),
        };

        /// <summary>
        /// Returns the stored System.Drawing color unchanged.
        /// </summary>
        public static System.Drawing.Color? GetSoftColor(int colorIndex)
        {
            if (colorIndex >= 0 && colorIndex < SoftColors.Count)
                return SoftColors[colorIndex];
            return null;
        }

        /// <summary>
        /// Converts the System.Drawing entry channel by channel into a WPF media color, keeping its
        /// alpha. Only the strong palette has this form here.
        /// </summary>
        public static System.Windows.Media.Color? GetStrongMediaColor(int colorIndex)
        {
            if (colorIndex >= 0 && colorIndex < StrongColors.Count)
                return (System.Windows.Media.Color?)System.Windows.Media.Color.FromArgb(StrongColors[colorIndex].A, StrongColors[colorIndex].R, StrongColors[colorIndex].G, StrongColors[colorIndex].B);
            return null;
        }
    }
}
