using System;
using System.Collections.Generic;
using System.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Fonts by family name and size, created once and shared by the overlay renderers.
    /// </summary>
    public static class FontsCache
    {
        private static readonly Dictionary<Tuple<string, float>, Font> Fonts = new Dictionary<Tuple<string, float>, Font>();

        public static Font GetOrCreate(string fontName, float size)
        {
            var key = Tuple.Create(fontName, size);
            lock (Fonts)
            {
                if (!Fonts.TryGetValue(key, out var font))
                {
                    font = new Font(fontName, size);
                    Fonts[key] = font;
                }

                return font;
            }
        }
    }
}
