/*
 * Converts a fixed sample length into the requested length unit. The unit system picks both the
 * source unit and the value that is converted.
 */
using MeldaZa.CoreAssets.Units;

namespace Conversions
{
    static class LengthConversion
    {
        public static double ConvertLength(UnitSystem unitSystem, LengthUnit lengthUnits)
        {
            double distance = 3; // meter
            double distanceM = 10; // feet
            UnitConverter<LengthUnit> lengthConverter = new UnitConverter<LengthUnit>();

            switch (unitSystem)
            {
                case UnitSystem.SIMetric:
                    return lengthConverter.Convert(LengthUnit.Meter, lengthUnits, distance);

                case UnitSystem.USCustomary:
                    return lengthConverter.Convert(LengthUnit.Foot, lengthUnits, distanceM);

                // Any unit system other than the two handled returns 0 rather than a converted
                // value.
                default:
                    return 0;
            }
        }
    }
}
