namespace DxfImport.Drawing
{
    /// <summary>
    /// A circle of a drawing.
    /// </summary>
    internal sealed class bsb
    {
        public bsb(bsl center, double radius, bsh layer)
        {
            Center = center;
            Radius = radius;
            Layer = layer;
        }

        public bsl Center { get; }

        public double Radius { get; }

        public bsh Layer { get; }
    }
}
