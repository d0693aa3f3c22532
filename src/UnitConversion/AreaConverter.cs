/*
 * Converts an area value between six metric and imperial square units by multiplying it with a
 * factor read from a fixed two-level lookup table. Convert is the single entry point. It skips the
 * lookup when both units are equal and otherwise asks GetAreaMultiplier, which indexes the table
 * by source unit first and target unit second. The table is static and built once, so all
 * instances share it and hold no state of their own.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    internal sealed class AreaConverter : IUnitConverter<AreaUnit>, IAreaConverter
    {
        #region fields

        /// <summary>
        /// The outer key is the unit the value is in and the inner key is the unit it is going to;
        /// the stored number is what one source unit equals in the target unit. For example, 2 ft²
        /// to in² reads row FootSquared, column InchSquared, 144.0, and gives 288. Each of the six
        /// rows lists all six targets, including 1.0 on the diagonal, so any pair of these units
        /// resolves.
        /// </summary>
        private static readonly IDictionary<AreaUnit, IDictionary<AreaUnit, Double>> multiplicationDictionary = new Dictionary<AreaUnit, IDictionary<AreaUnit, Double>>()
        {
            {
                AreaUnit.MillimeterSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 1.0 },
                    { AreaUnit.CentimeterSquared, 0.01 },
                    { AreaUnit.MeterSquared, 0.000001 },
                    { AreaUnit.InchSquared, 0.0015500031000062 },
                    { AreaUnit.FootSquared, 0.00001076391041670972 },
                    { AreaUnit.YardSquared, 0.00000119599004630108 }
                }
            },
            {
                AreaUnit.CentimeterSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 100.0 },
                    { AreaUnit.CentimeterSquared, 1.0 },
                    { AreaUnit.MeterSquared, 0.0001 },
                    { AreaUnit.InchSquared, 0.15500031000062 },
                    { AreaUnit.FootSquared, 0.001076391041670972 },
                    { AreaUnit.YardSquared, 0.000119599004630108 }
                }
            },
            {
                AreaUnit.MeterSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 1000000.0 },
                    { AreaUnit.CentimeterSquared, 10000.0 },
                    { AreaUnit.MeterSquared, 1.0 },
                    { AreaUnit.InchSquared, 1550.0031000062 },
                    { AreaUnit.FootSquared, 10.76391041670972 },
                    { AreaUnit.YardSquared, 1.19599004630108 }
                }
            },
            {
                AreaUnit.InchSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 645.16 },
                    { AreaUnit.CentimeterSquared, 6.4516 },
                    { AreaUnit.MeterSquared, 0.00064516 },
                    { AreaUnit.InchSquared, 1.0 },
                    { AreaUnit.FootSquared, 0.006944444444444444 },
                    { AreaUnit.YardSquared, 0.0007716049382716049 }
                }
            },
            {
                AreaUnit.FootSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 92903.04 },
                    { AreaUnit.CentimeterSquared, 929.0304 },
                    { AreaUnit.MeterSquared, 0.09290304 },
                    { AreaUnit.InchSquared, 144.0 },
                    { AreaUnit.FootSquared, 1.0 },
                    { AreaUnit.YardSquared, 0.1111111111111111 }
                }
            },
            {
                AreaUnit.YardSquared, new Dictionary<AreaUnit, Double>()
                {
                    { AreaUnit.MillimeterSquared, 836127.36 },
                    { AreaUnit.CentimeterSquared, 8361.2736 },
                    { AreaUnit.MeterSquared, 0.83612736 },
                    { AreaUnit.InchSquared, 1296.0 },
                    { AreaUnit.FootSquared, 9.0 },
                    { AreaUnit.YardSquared, 1.0 }
                }
            }
        };

        #endregion

        #region IUnitConverter implementation

        /// <summary>
        /// A unit converted to itself returns the value untouched without reading the table, so no
        /// stored factor is applied. Any other pair is a single multiplication.
        /// </summary>
        public Double Convert(AreaUnit sourceUnit, AreaUnit targetUnit, Double value)
        {
            Double result = value;
            if (sourceUnit != targetUnit)
            {
                result *= GetAreaMultiplier(sourceUnit, targetUnit);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Indexes the dictionaries directly, so a unit absent from either level makes the indexer
        /// throw KeyNotFoundException rather than return a default.
        /// </summary>
        private static Double GetAreaMultiplier(AreaUnit sourceUnit, AreaUnit targetUnit)
        {
            return multiplicationDictionary[sourceUnit][targetUnit];
        }
    }
}
