using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace DxfImport.Drawing
{
    /// <summary>
    /// A point of a drawing, on a layer.
    /// </summary>
    internal sealed class bsl : IPoint
    {
        public bsl(double x, double y, double z, bsh layer)
        {
            X = x;
            Y = y;
            Z = z;
            Layer = layer;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public bsh Layer { get; }
    }
}
