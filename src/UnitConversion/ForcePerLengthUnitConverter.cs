/*
 * Converts a force per length by looking up each unit's size in newtons per metre and multiplying
 * the value by source size over target size. The table is built once, and its pound sizes come
 * from ForceUnitConverter.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    /// <summary>
    /// Converts forces per length through newtons per metre (1 lbf = 4.4482216152605 N,
    /// 1 in = 0.0254 m, 1 ft = 0.3048 m, 1 kip = 1000 lbf).
    /// </summary>
    internal sealed class ForcePerLengthUnitConverter : IUnitConverter<ForcePerLengthUnit>, IForcePerLengthConverter
    {
        /// <summary>
        /// Kilonewtons per millimetre and meganewtons per metre share 1E+6, since 1000 N over 0.001
        /// m is 1E+6 N/m; one pound-force per inch comes to about 175.13 N/m.
        /// </summary>
        private static readonly Dictionary<ForcePerLengthUnit, double> newtonsPerMeter = new Dictionary<ForcePerLengthUnit, double>
        {
            { ForcePerLengthUnit.NewtonPerMeter, 1.0 },
            { ForcePerLengthUnit.KiloNewtonPerMeter, 1E+3 },
            { ForcePerLengthUnit.KiloNewtonPerMillimeter, 1E+6 },
            { ForcePerLengthUnit.MegaNewtonPerMeter, 1E+6 },
            { ForcePerLengthUnit.PoundForcePerInch, ForceUnitConverter.NewtonsPerPoundForce / 0.0254 },
            { ForcePerLengthUnit.PoundForcePerFoot, ForceUnitConverter.NewtonsPerPoundForce / 0.3048 },
            { ForcePerLengthUnit.KiloPoundForcePerInch, ForceUnitConverter.NewtonsPerPoundForce * 1000.0 / 0.0254 },
            { ForcePerLengthUnit.KiloPoundForcePerFoot, ForceUnitConverter.NewtonsPerPoundForce * 1000.0 / 0.3048 }
        };

        public double Convert(ForcePerLengthUnit fromUnit, ForcePerLengthUnit targetUnit, double value)
        {
            // Equal units return the value unchanged, without any table lookup.
            return fromUnit == targetUnit ? value : value * GetFactor(fromUnit, targetUnit);
        }

        public static double GetFactor(ForcePerLengthUnit fromUnit, ForcePerLengthUnit targetUnit)
        {
            // Example: kN/m to N/m is 1000 / 1 = 1000, so 2 kN/m gives 2000 N/m; a unit missing
            // from the table makes the indexer throw KeyNotFoundException.
            return fromUnit == targetUnit ? 1.0 : newtonsPerMeter[fromUnit] / newtonsPerMeter[targetUnit];
        }
    }
}
