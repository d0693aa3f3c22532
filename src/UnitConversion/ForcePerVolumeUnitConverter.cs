/*
 * Converts forces per volume the same way as the per-length converter. Each unit's size is given
 * in newtons per cubic metre, and the value is scaled by source size over target size.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    /// <summary>
    /// Converts forces per volume (unit weights) through newtons per cubic metre
    /// (1 lbf = 4.4482216152605 N, 1 in = 0.0254 m, 1 ft = 0.3048 m, 1 kip = 1000 lbf).
    /// </summary>
    internal sealed class ForcePerVolumeUnitConverter : IUnitConverter<ForcePerVolumeUnit>, IForcePerVolumeConverter
    {
        /// <summary>
        /// Cubed lengths: 1 in³ is 1.6387064E-5 m³, and 1 ft³ (next line) is 0.028316846592 m³.
        /// </summary>
        private const double CubicMetersPerCubicInch = 0.0254 * 0.0254 * 0.0254;
        private const double CubicMetersPerCubicFoot = 0.3048 * 0.3048 * 0.3048;

        /// <summary>
        /// Dividing the pound size by these volumes gives, for one pound-force per cubic foot,
        /// about 157.09 N/m³.
        /// </summary>
        private static readonly Dictionary<ForcePerVolumeUnit, double> newtonsPerCubicMeter = new Dictionary<ForcePerVolumeUnit, double>
        {
            { ForcePerVolumeUnit.NewtonPerCubicMeter, 1.0 },
            { ForcePerVolumeUnit.KiloNewtonPerCubicMeter, 1E+3 },
            { ForcePerVolumeUnit.MegaNewtonPerCubicMeter, 1E+6 },
            { ForcePerVolumeUnit.PoundForcePerCubicInch, ForceUnitConverter.NewtonsPerPoundForce / CubicMetersPerCubicInch },
            { ForcePerVolumeUnit.PoundForcePerCubicFoot, ForceUnitConverter.NewtonsPerPoundForce / CubicMetersPerCubicFoot },
            { ForcePerVolumeUnit.KiloPoundForcePerCubicFoot, ForceUnitConverter.NewtonsPerPoundForce * 1000.0 / CubicMetersPerCubicFoot }
        };

        public double Convert(ForcePerVolumeUnit fromUnit, ForcePerVolumeUnit targetUnit, double value)
        {
            // Equal units return the value as it is, without lookups.
            return fromUnit == targetUnit ? value : value * GetFactor(fromUnit, targetUnit);
        }

        private static double GetFactor(ForcePerVolumeUnit fromUnit, ForcePerVolumeUnit targetUnit)
        {
            // Example: kN/m³ to lbf/ft³ is 1000 / 157.09, so 1 kN/m³ gives about 6.366 lbf/ft³.
            return fromUnit == targetUnit ? 1.0 : newtonsPerCubicMeter[fromUnit] / newtonsPerCubicMeter[targetUnit];
        }
    }
}
