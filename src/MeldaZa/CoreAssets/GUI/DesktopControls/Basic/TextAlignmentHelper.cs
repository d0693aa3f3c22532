using System.Drawing;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    /// <summary>
    /// Centres the lines of a multi-line message on each other for a given font.
    /// </summary>
    public static class TextAlignmentHelper
    {
        /// <summary>
        /// Pads each line with leading spaces so that, drawn in the font, it is centred on the
        /// widest line.
        /// </summary>
        public static string Justify(Graphics graphics, string text, Font font)
        {
            string[] lines = text.Split('\n');
            float[] widths = lines.Select(line => graphics.MeasureString(line, font).Width).ToArray();
            float space = graphics.MeasureString("a a", font).Width - graphics.MeasureString("aa", font).Width;
            float widest = widths.Max();
            return string.Join("\n", lines.Select((line, i) =>
                new string(' ', space > 0 ? (int)((widest - widths[i]) / 2 / space) : 0) + line));
        }
    }
}
