/*
 * Holds five values that are fixed at construction: an X/Y offset, an X/Y origin and an angle in
 * degrees. The setters are private and the class has no other members, so the values never change
 * afterward.
 */
namespace GeometryCalculations
{
    internal sealed class PlacementTransform
    {
        public PlacementTransform(double offsetX, double offsetY, double originX, double originY, double degrees)
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
            OriginX = originX;
            OriginY = originY;
            Degrees = degrees;
        }

        public double OffsetX { get; private set; }
        public double OffsetY { get; private set; }
        public double OriginX { get; private set; }
        public double OriginY { get; private set; }
        public double Degrees { get; private set; }
    }
}
