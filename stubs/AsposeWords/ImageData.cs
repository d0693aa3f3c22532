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
        /// Raster data (PNG, JPEG, BMP, GIF, ...) is re-encoded as PNG. Data System.Drawing cannot
        /// read (SVG drawings) becomes a blank white picture of the requested size.
        /// </summary>
        internal static Shape ToShape(byte[] data, double width, double height)
        {
            try
            {
                using var input = new MemoryStream(data);
                using Image image = Image.FromStream(input);
                using var png = new MemoryStream();
                image.Save(png, ImageFormat.Png);
                return new Shape(png.ToArray(), image.Width, image.Height, width, height);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is System.Runtime.InteropServices.ExternalException || ex is OutOfMemoryException)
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
}
