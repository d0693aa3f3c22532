/*
 * Holds a circle's center, radius and layer, set once in the constructor and read-only after that.
 */
namespace DxfImport.Drawing
{
    /// <summary>
    /// A circle of a drawing.
    /// </summary>
    internal sealed class DrawingCircle
    {
        /// <summary>
        /// The radius is stored as given, with no range check.
        /// </summary>
        public DrawingCircle(DrawingPoint center, double radius, DrawingLayer layer)
        {
            Center = center;
            Radius = radius;
            Layer = layer;
        }

        public DrawingPoint Center { get; }

        public double Radius { get; }

        public DrawingLayer Layer { get; }
    }
}
