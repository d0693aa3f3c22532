/*
 * Converts forces by each unit's size in newtons, multiplying the value by source size over target
 * size. The pound size is shared with the per-length and per-volume converters.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    /// <summary>
    /// Converts forces through newtons: 1 kgf = 9.80665 N, 1 lbf = 4.4482216152605 N and
    /// 1 kip = 1000 lbf (all exact by definition).
    /// </summary>
    internal sealed class ForceUnitConverter : IUnitConverter<ForceUnit>, IForceConverter
    {
        /// <summary>
        /// Internal, so the other converters build their pound-based factors from this single
        /// value.
        /// </summary>
        internal const double NewtonsPerPoundForce = 4.4482216152605;

        private static readonly Dictionary<ForceUnit, double> newtons = new Dictionary<ForceUnit, double>
        {
            { ForceUnit.Newton, 1.0 },
            { ForceUnit.KiloNewton, 1000.0 },
            { ForceUnit.KilogramForce, 9.80665 },
            { ForceUnit.PoundForce, NewtonsPerPoundForce },
            { ForceUnit.KiloPoundForce, NewtonsPerPoundForce * 1000.0 }
        };

        public double Convert(ForceUnit fromUnit, ForceUnit targetUnit, double value)
        {
            return fromUnit == targetUnit ? value : value * GetFactor(fromUnit, targetUnit);
        }

        private static double GetFactor(ForceUnit fromUnit, ForceUnit targetUnit)
        {
            // Example: kip to kN is 4448.22 / 1000, so 1 kip gives about 4.448 kN.
            return fromUnit == targetUnit ? 1.0 : newtons[fromUnit] / newtons[targetUnit];
        }
    }
}
