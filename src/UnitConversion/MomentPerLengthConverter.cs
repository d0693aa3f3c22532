/*
 * Converts force-per-length and moment-per-length values among eight units by multiplying with a
 * factor from a static two-level table keyed by source unit, then target unit. Convert returns the
 * value unchanged when both units are the same and otherwise multiplies by GetFactor. GetFactor is
 * public and static, so a factor can be read without an instance. The table is built once with the
 * type and shared by all instances.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    /// <summary>
    /// Holds no instance state, so instances are interchangeable. Each conversion is a table lookup
    /// followed by a multiplication with no offset, so zero converts to zero and signs are
    /// preserved.
    /// </summary>
    internal sealed class MomentPerLengthConverter : IUnitConverter<MomentPerLengthUnit>, IMomentPerLengthConverter
    {
        #region fields

        /// <summary>
        /// Each row gives what one source unit equals in each target unit. The rows come in
        /// identical pairs: Newton with NewtonMeterPerMeter, KiloNewton with
        /// KiloNewtonMeterPerMeter, PoundForce with InchPoundForcePerInch, and KiloPoundForce with
        /// FootKiloPoundForcePerFoot, so each unit converts to its partner with factor 1.0.
        /// Example: 3 KiloNewton to PoundForce reads 224.8089430997105 and gives 674.4268292991315.
        /// Forward and reverse entries, such as 4.4482216152605 and 0.2248089430997105, are
        /// reciprocals up to rounding, and 1.0 / 1000 is a constant expression equal to 0.001.
        /// </summary>
        private static readonly IDictionary<MomentPerLengthUnit, IDictionary<MomentPerLengthUnit, Double>> multiplicationDictionary = new Dictionary<MomentPerLengthUnit, IDictionary<MomentPerLengthUnit, Double>>()
        {
            {
                MomentPerLengthUnit.Newton, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 1.0 },
                    { MomentPerLengthUnit.KiloNewton, 0.001 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 1.0 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 0.001 },
                    { MomentPerLengthUnit.PoundForce, 0.2248089430997105 },
                    { MomentPerLengthUnit.KiloPoundForce, 0.0002248089430997105 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 0.2248089430997105 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 0.0002248089430997105 }
                }
            },
            {
                MomentPerLengthUnit.KiloNewton, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 1000.0 },
                    { MomentPerLengthUnit.KiloNewton, 1.0 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 1000.0 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 1.0 },
                    { MomentPerLengthUnit.PoundForce, 224.8089430997105 },
                    { MomentPerLengthUnit.KiloPoundForce, 0.2248089430997105 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 224.8089430997105 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 0.2248089430997105 }
                }
            },
            {
                MomentPerLengthUnit.NewtonMeterPerMeter, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 1.0 },
                    { MomentPerLengthUnit.KiloNewton, 0.001 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 1.0 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 0.001 },
                    { MomentPerLengthUnit.PoundForce, 0.2248089430997105 },
                    { MomentPerLengthUnit.KiloPoundForce, 0.0002248089430997105 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 0.2248089430997105 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 0.0002248089430997105 }
                }
            },
            {
                MomentPerLengthUnit.KiloNewtonMeterPerMeter, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 1000.0 },
                    { MomentPerLengthUnit.KiloNewton, 1.0 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 1000.0 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 1.0 },
                    { MomentPerLengthUnit.PoundForce, 224.8089430997105 },
                    { MomentPerLengthUnit.KiloPoundForce, 0.2248089430997105 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 224.8089430997105 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 0.2248089430997105 }
                }
            },
            {
                MomentPerLengthUnit.PoundForce, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 4.4482216152605 },
                    { MomentPerLengthUnit.KiloNewton, 0.0044482216152605 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 4.4482216152605 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 0.0044482216152605 },
                    { MomentPerLengthUnit.PoundForce, 1.0 },
                    { MomentPerLengthUnit.KiloPoundForce, 1.0 / 1000 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 1.0 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 1.0 / 1000 }
                }
            },
            {
                MomentPerLengthUnit.KiloPoundForce, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 4448.2216152605 },
                    { MomentPerLengthUnit.KiloNewton, 4.4482216152605 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 4448.2216152605 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 4.4482216152605 },
                    { MomentPerLengthUnit.PoundForce, 1000.0 },
                    { MomentPerLengthUnit.KiloPoundForce, 1.0 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 1000.0 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 1.0 }
                }
            },
            {
                MomentPerLengthUnit.InchPoundForcePerInch, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 4.4482216152605 },
                    { MomentPerLengthUnit.KiloNewton, 0.0044482216152605 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 4.4482216152605 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 0.0044482216152605 },
                    { MomentPerLengthUnit.PoundForce, 1.0 },
                    { MomentPerLengthUnit.KiloPoundForce, 1.0 / 1000 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 1.0 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 1.0 / 1000 }
                }
            },
            {
                MomentPerLengthUnit.FootKiloPoundForcePerFoot, new Dictionary<MomentPerLengthUnit, Double>()
                {
                    { MomentPerLengthUnit.Newton, 4448.2216152605 },
                    { MomentPerLengthUnit.KiloNewton, 4.4482216152605 },
                    { MomentPerLengthUnit.NewtonMeterPerMeter, 4448.2216152605 },
                    { MomentPerLengthUnit.KiloNewtonMeterPerMeter, 4.4482216152605 },
                    { MomentPerLengthUnit.PoundForce, 1000.0 },
                    { MomentPerLengthUnit.KiloPoundForce, 1.0 },
                    { MomentPerLengthUnit.InchPoundForcePerInch, 1000.0 },
                    { MomentPerLengthUnit.FootKiloPoundForcePerFoot, 1.0 }
                }
            }
        };

        #endregion

        #region IUnitConverter implementation

        /// <summary>
        /// Equal units skip the lookup and return the exact input. Any other pair is a single
        /// multiplication, so 2 PoundForce to Newton gives 2 × 4.4482216152605 = 8.896443230521.
        /// </summary>
        public Double Convert(MomentPerLengthUnit sourceUnit, MomentPerLengthUnit targetUnit, Double value)
        {
            Double result = value;
            if (sourceUnit != targetUnit)
            {
                result *= GetFactor(sourceUnit, targetUnit);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Reads the row for the source unit and then the column for the target, so a unit missing
        /// from either level makes the indexer throw KeyNotFoundException. Unlike Convert it does
        /// not short-circuit equal units, but every diagonal entry is 1.0, so the result is the
        /// same.
        /// </summary>
        public static Double GetFactor(MomentPerLengthUnit sourceUnit, MomentPerLengthUnit targetUnit)
        {
            return multiplicationDictionary[sourceUnit][targetUnit];
        }
    }
}
