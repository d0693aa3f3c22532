// Stand-in for Aspose.Words: turns inserted picture data into the PNG both writers embed.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Words.Drawing;

namespace Aspose.Words
{
    internal static class ImageData
    {
        /// <summary>
        /// Raster data (PNG, JPEG, BMP, GIF, ...) is re-encoded as PNG; SVG drawings are drawn at
        /// twice the requested size in points. Data neither can read becomes a blank white picture.
        /// </summary>
        internal static Shape ToShape(byte[] data, double width, double height)
        {
            if (LooksLikeSvg(data))
                return FromSvg(data, width, height);
            try
            {
                using var input = new MemoryStream(data);
                using Image image = Image.FromStream(input);
                using var png = new MemoryStream();
                image.Save(png, ImageFormat.Png);
                // Every raster format is re-encoded as PNG here, whereas Aspose.Words keeps an
                // inserted JPEG, GIF or other picture in its own format.
                return new Shape(png.ToArray(), image.Width, image.Height, width, height);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is System.Runtime.InteropServices.ExternalException || ex is OutOfMemoryException)
            {
                return Blank(width, height);
            }
        }

        private static bool LooksLikeSvg(byte[] data)
        {
            string head = System.Text.Encoding.UTF8.GetString(data, 0, Math.Min(data.Length, 1024));
            return head.IndexOf("<svg", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static Shape FromSvg(byte[] data, double width, double height)
        {
            try
            {
                using var input = new MemoryStream(data);
                Svg.SvgDocument svg = Svg.SvgDocument.Open<Svg.SvgDocument>(input);
                int w = Math.Max(1, (int)Math.Round(width * 2)), h = Math.Max(1, (int)Math.Round(height * 2));
                using Bitmap drawn = svg.Draw(w, h);
                using var bitmap = new Bitmap(w, h);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.DrawImage(drawn, 0, 0, w, h);
                }
                using var png = new MemoryStream();
                bitmap.Save(png, ImageFormat.Png);
                return new Shape(png.ToArray(), w, h, width, height);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is System.Xml.XmlException || ex is System.Runtime.InteropServices.ExternalException || ex is InvalidOperationException)
            {
                return Blank(width, height);
            }
        }

        private static Shape Blank(double width, double height)
        {
            int w = Math.Max(1, (int)Math.Round(width)), h = Math.Max(1, (int)Math.Round(height));
            using var blank = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(blank))
                g.Clear(Color.White);
            using var png = new MemoryStream();
            blank.Save(png, ImageFormat.Png);
            return new Shape(png.ToArray(), w, h, width, height);
        }
    }
}
