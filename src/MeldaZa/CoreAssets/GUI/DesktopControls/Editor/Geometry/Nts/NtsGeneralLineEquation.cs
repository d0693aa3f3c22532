using GeometryCalculations;
using NetTopologySuite.Geometries;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    /// <summary>
    /// A straight line A·x + B·y + C = 0 on NTS coordinates (Z ignored).
    /// </summary>
    public sealed class NtsGeneralLineEquation
    {
        private NtsGeneralLineEquation(double a, double b, double c)
        {
            A = a;
            B = b;
            C = c;
        }

        public NtsGeneralLineEquation(Coordinate start, Coordinate end)
            : this(end.Y - start.Y, start.X - end.X, (end.X * start.Y) - (start.X * end.Y))
        {
        }

        public double A { get; }

        public double B { get; }

        public double C { get; }

        /// <summary>
        /// The line through the point at right angles to this one.
        /// </summary>
        public NtsGeneralLineEquation Normal(Coordinate point) => new NtsGeneralLineEquation(B, -A, (A * point.Y) - (B * point.X));

        /// <summary>
        /// The crossing point, or null for parallel lines.
        /// </summary>
        public Coordinate Intersection(NtsGeneralLineEquation other)
        {
            double determinant = (A * other.B) - (B * other.A);
            if (CoordinateComparer.EqualsZeroWithinDoubleEpsilon(determinant))
                return null;
            return new Coordinate(((B * other.C) - (other.B * C)) / determinant, ((other.A * C) - (A * other.C)) / determinant);
        }
    }
}
