/*
 * Holds a drawing point's three coordinates, which stay settable after construction, and the layer
 * it lies on, which is fixed once given.
 */
using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace DxfImport.Drawing
{
    /// <summary>
    /// A point of a drawing, on a layer.
    /// </summary>
    internal sealed class DrawingPoint : IPoint
    {
        /// <summary>
        /// The layer is stored as passed, with no null check.
        /// </summary>
        public DrawingPoint(double x, double y, double z, DrawingLayer layer)
        {
            X = x;
            Y = y;
            Z = z;
            Layer = layer;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public DrawingLayer Layer { get; }
    }
}
