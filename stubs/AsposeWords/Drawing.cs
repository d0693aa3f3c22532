// Stand-in for Aspose.Words: inline pictures (Aspose.Words.Drawing).
namespace Aspose.Words.Drawing
{
    public enum WrapType { Inline, TopBottom }

    public enum HorizontalAlignment { None, Center }

    public enum VerticalAlignment { None, Center }

    /// <summary>A picture placed in a paragraph; Width and Height in points.</summary>
    public sealed class Shape
    {
        internal Shape(byte[] png, int pixelWidth, int pixelHeight, double width, double height)
        {
            Png = png;
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Width = width;
            Height = height;
        }

        internal byte[] Png { get; }
        internal int PixelWidth { get; }
        internal int PixelHeight { get; }

        /// <summary>
        /// Read-only and internal here; Aspose.Words lets callers read and set a shape's Width and
        /// Height.
        /// </summary>
        internal double Width { get; }
        internal double Height { get; }
        public WrapType WrapType { get; set; }
        public bool AspectRatioLocked { get; set; }
        public bool AllowOverlap { get; set; } = true;
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
    }
}
