namespace DxfImport.Drawing
{
    /// <summary>
    /// A colour by its red, green and blue components.
    /// </summary>
    internal sealed class DrawingColor
    {
        public DrawingColor(int red, int green, int blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public int Red { get; }

        public int Green { get; }

        public int Blue { get; }
    }
}
