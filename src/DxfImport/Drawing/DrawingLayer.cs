namespace DxfImport.Drawing
{
    /// <summary>
    /// A layer of a drawing: its name and colour.
    /// </summary>
    internal sealed class DrawingLayer
    {
        public DrawingLayer(string name, DrawingColor color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }

        public DrawingColor Color { get; }
    }
}
