/*
 * Defines two fixed color lists. Each exposes, through IElementCollection, an ordered set of
 * entries, their count, and two extra entries: one for invalid elements and one for hatching.
 * ColorEntry wraps a single System.Drawing.Color, so the lists hold objects whose color can be
 * replaced in place. Each palette builds fresh entries in its constructor, so editing an entry of
 * one instance leaves other instances unchanged.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Codes
{
    #region ColorEntry

    internal sealed class ColorEntry
    {
        public ColorEntry(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// Leaves Color at default(Color), which is Color.Empty, until the setter assigns one.
        /// </summary>
        public ColorEntry() { }

        public Color Color { get; set; }

        /// <summary>
        /// Factory used by both palettes; same result as the one-argument constructor.
        /// </summary>
        public static ColorEntry FromColor(Color color) => new ColorEntry(color);
    }

    #endregion

    #region Legend Colors

    #region ClassicPalette

    /// <summary>
    /// Holds ten opaque entries. Count and Entries both reflect the array built in the constructor,
    /// so any index used against this palette must stay below ten.
    /// </summary>
    internal sealed class ClassicPalette : IElementCollection
    {
        public ClassicPalette()
        {
            // Array order is the index order consumers see; inserting or reordering colors shifts
            // which index receives which color.
            Entries = new[]{
                ColorEntry.FromColor(Color.FromArgb(255, 3, 85, 192)),
                ColorEntry.FromColor(Color.FromArgb(255, 128, 0, 137)),
                ColorEntry.FromColor(Color.FromArgb(255, 125, 125, 220)),
                ColorEntry.FromColor(Color.FromArgb(255, 59, 147, 156)),
                ColorEntry.FromColor(Color.FromArgb(255, 0, 130, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 51, 227, 51)),
                ColorEntry.FromColor(Color.FromArgb(255, 126, 126, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 200, 128)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 136, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 210, 0, 0))
            };
        }

        public IReadOnlyList<ColorEntry> Entries { get; }

        /// <summary>
        /// Kept outside Entries, so it never adds to Count or shifts any index.
        /// </summary>
        public ColorEntry InvalidElement { get; } = ColorEntry.FromColor(Color.FromArgb(255, 245, 245, 245));

        public ColorEntry HatchColor { get; } = ColorEntry.FromColor(Color.FromArgb(255, 192, 192, 192));

        public int Count => Entries.Count;
    }

    #endregion

    #region RainbowPalette

    /// <summary>
    /// Same shape as ClassicPalette but with fourteen entries. Its InvalidElement and HatchColor
    /// use the same ARGB values, and its last entry equals the last classic entry.
    /// </summary>
    internal sealed class RainbowPalette : IElementCollection
    {
        public RainbowPalette()
        {
            Entries = new[]{
                ColorEntry.FromColor(Color.FromArgb(255, 0, 0, 255)),
                ColorEntry.FromColor(Color.FromArgb(255, 69, 80, 243)),
                ColorEntry.FromColor(Color.FromArgb(255, 72, 139, 245)),
                ColorEntry.FromColor(Color.FromArgb(255, 74, 195, 245)),
                ColorEntry.FromColor(Color.FromArgb(255, 77, 247, 246)),
                ColorEntry.FromColor(Color.FromArgb(255, 1, 255, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 127, 255, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 191, 255, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 255, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 212, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 170, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 128, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 255, 64, 0)),
                ColorEntry.FromColor(Color.FromArgb(255, 210, 0, 0))
            };
        }

        public IReadOnlyList<ColorEntry> Entries { get; }

        public ColorEntry InvalidElement { get; } = ColorEntry.FromColor(Color.FromArgb(255, 245, 245, 245));

        public ColorEntry HatchColor { get; } = ColorEntry.FromColor(Color.FromArgb(255, 192, 192, 192));

        public int Count => Entries.Count;
    }

    #endregion
    #endregion
}
