using System;
using System.Collections.Generic;
using UnitConversion;

namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Converts lengths. Metric units are counted in millimetres and US customary units in inches,
    /// so factors inside one system are exact ratios; between the systems 1 in = 25.4 mm exactly.
    /// FootInch is a length in feet (shown as feet and inches), so it converts like Foot.
    /// </summary>
    public sealed class LengthConverter : IUnitConverter<LengthUnit>, ILengthConverter
    {
        private static readonly Dictionary<LengthUnit, double> millimeters = new Dictionary<LengthUnit, double>
        {
            { LengthUnit.Meter, 1000.0 },
            { LengthUnit.Centimeter, 10.0 },
            { LengthUnit.Millimeter, 1.0 }
        };

        private static readonly Dictionary<LengthUnit, double> inches = new Dictionary<LengthUnit, double>
        {
            { LengthUnit.Yard, 36.0 },
            { LengthUnit.Foot, 12.0 },
            { LengthUnit.FootInch, 12.0 },
            { LengthUnit.Inch, 1.0 },
            { LengthUnit.Point, 1.0 / 72.0 }
        };

        public double Convert(LengthUnit fromUnit, LengthUnit targetUnit, double value)
        {
            return fromUnit == targetUnit ? value : value * GetFactor(fromUnit, targetUnit);
        }

        /// <summary>
        /// The number one fromUnit is in targetUnit.
        /// </summary>
        public static double GetFactor(LengthUnit fromUnit, LengthUnit targetUnit)
        {
            if (fromUnit == targetUnit)
            {
                return 1.0;
            }

            if (millimeters.TryGetValue(fromUnit, out double fromMillimeters))
            {
                if (millimeters.TryGetValue(targetUnit, out double targetMillimeters))
                {
                    return fromMillimeters / targetMillimeters;
                }

                // 1 in = 25.4 mm, written as 254 / 10 so the products stay exact.
                return fromMillimeters * 10.0 / (GetInches(targetUnit) * 254.0);
            }

            double fromInches = GetInches(fromUnit);
            if (millimeters.TryGetValue(targetUnit, out double targetMm))
            {
                return fromInches * 254.0 / (targetMm * 10.0);
            }

            return fromInches / GetInches(targetUnit);
        }

        private static double GetInches(LengthUnit unit)
        {
            if (inches.TryGetValue(unit, out double result))
            {
                return result;
            }

            throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
        }
    }
}
