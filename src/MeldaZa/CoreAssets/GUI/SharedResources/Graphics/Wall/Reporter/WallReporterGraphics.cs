/*
 * Draws two logo images on demand. Each lazy field renders its text in bold black sans-serif,
 * centred on a white bitmap of fixed size, the first time its property is read; later reads return
 * that same Image.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace MeldaZa.CoreAssets.GUI.SharedResources.Graphics.Wall.Reporter
{
    /// <summary>
    /// Pictures of the report cover and footer: the product and company names set as logo images.
    /// </summary>
    public static class WallReporterGraphics
    {
        private static readonly Lazy<Image> wallLogo = new Lazy<Image>(() => CreateLogo("bridaTix", 392, 130));
        private static readonly Lazy<Image> meldaZaLogo = new Lazy<Image>(() => CreateLogo("MELDAZA", 240, 58));

        public static Image WallLogo => wallLogo.Value;

        public static Image MeldaZaLogo => meldaZaLogo.Value;

        private static Image CreateLogo(string text, int width, int height)
        {
            // Font height is 45% of the bitmap height; for example, 130 px gives 58.5 px text.
            var bitmap = new Bitmap(width, height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, height * 0.45f, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // A new Bitmap starts transparent, so the background is filled white first.
                graphics.Clear(Color.White);
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.DrawString(text, font, Brushes.Black, new RectangleF(0, 0, width, height), format);
            }
            // The bitmap stays undisposed because the lazy field keeps it.
            return bitmap;
        }
    }
}
