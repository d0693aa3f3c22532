/*
 * Holds converters that scale a value by a factor read from a nested dictionary, where the outer
 * key is the source unit and the inner key the target unit. Each Convert returns the value
 * unchanged when both units are equal, so the tables need no same-unit entries. Otherwise it
 * multiplies by the single stored factor. A pair missing from a table makes the dictionary indexer
 * throw KeyNotFoundException. The tables are static, shared by all instances and only read after
 * initialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using System.Diagnostics.CodeAnalysis;

namespace UnitConversion
{
    #region Primitive base converters

    internal sealed class AreaMomentOfInertiaConverter : IUnitConverter<AreaMomentOfInertiaUnit>, IAreaMomentOfInertiaConverter
    {
        #region Fields

        /// <summary>
        /// Example: 2 InchesDoubleSquared to MilimetersDoubleSquared gives 2 * 416231.4256 =
        /// 832462.8512. The reverse factor is stored as its own entry rather than computed as a
        /// reciprocal.
        /// </summary>
        private static readonly Dictionary<AreaMomentOfInertiaUnit, Dictionary<AreaMomentOfInertiaUnit, double>> conversionMatrix =
            new Dictionary<AreaMomentOfInertiaUnit, Dictionary<AreaMomentOfInertiaUnit, double>>
            {
                {AreaMomentOfInertiaUnit.InchesDoubleSquared, new Dictionary<AreaMomentOfInertiaUnit, double> {{AreaMomentOfInertiaUnit.MilimetersDoubleSquared, 416231.4256}}},
                {AreaMomentOfInertiaUnit.MilimetersDoubleSquared, new Dictionary<AreaMomentOfInertiaUnit, double> {{AreaMomentOfInertiaUnit.InchesDoubleSquared, 2.4025096100288302e-06}}}
            }; 

        #endregion Fields

        #region Methods

        public double Convert(AreaMomentOfInertiaUnit fromUnit, AreaMomentOfInertiaUnit targetUnit, double value)
        {
            var convValue = value;
            // Skipping the lookup for equal units is what lets the table omit same-unit entries;
            // without this check, converting a unit to itself would throw KeyNotFoundException.
            if (fromUnit != targetUnit)
            {
                convValue *= GetConversionFactor(fromUnit, targetUnit);
            }
            return convValue;
        }
        private static double GetConversionFactor(AreaMomentOfInertiaUnit fromUnit, AreaMomentOfInertiaUnit targetUnit)
        {
            return conversionMatrix[fromUnit][targetUnit];
        }

        #endregion Methods
    }
    
    internal sealed class DensityAndUnitWeightConverter : IUnitConverter<DensityAndUnitWeightUnit>,
                                                          IDensityAndUnitWeightConverter
    {
        #region Fields

        /// <summary>
        /// Example: 1000 KilogramPerCubicMeter becomes 1000 * 0.06242796057614461 =
        /// 62.42796057614461 PoundForcePerCubicFoot.
        /// </summary>
        private static readonly Dictionary<DensityAndUnitWeightUnit, Dictionary<DensityAndUnitWeightUnit, double>> conversionMatrix =
            new Dictionary<DensityAndUnitWeightUnit, Dictionary<DensityAndUnitWeightUnit, double>>
            {
                {DensityAndUnitWeightUnit.KilogramPerCubicMeter, new Dictionary<DensityAndUnitWeightUnit, double> {{DensityAndUnitWeightUnit.PoundForcePerCubicFoot, 0.06242796057614461}}},
                {DensityAndUnitWeightUnit.PoundForcePerCubicFoot, new Dictionary<DensityAndUnitWeightUnit, double> {{DensityAndUnitWeightUnit.KilogramPerCubicMeter, 16.01846337396014}}}
            };

        #endregion Fields

        #region Methods

        public double Convert(DensityAndUnitWeightUnit fromUnit, DensityAndUnitWeightUnit targetUnit, double value)
        {
            var convValue = value;
            if (fromUnit != targetUnit)
            {
                convValue *= GetConversionFactor(fromUnit, targetUnit);
            }
            return convValue;
        }
        private static double GetConversionFactor(DensityAndUnitWeightUnit fromUnit, DensityAndUnitWeightUnit targetUnit)
        {
            return conversionMatrix[fromUnit][targetUnit];
        }

        #endregion Methods
    }
    
    internal sealed class DimensionlessConverter : IUnitConverter<DimensionlessUnit>, IDimensionlessConverter
    {
        #region Fields

        /// <summary>
        /// All three units convert into one another, so each row lists the other two. For example,
        /// 250 Percent to PerMille is 250 * 10 = 2500, and 0.5 ConstantValue to Percent is 0.5 *
        /// 100 = 50.
        /// </summary>
        private static readonly Dictionary<DimensionlessUnit, Dictionary<DimensionlessUnit, double>> conversionMatrix =
            new Dictionary<DimensionlessUnit, Dictionary<DimensionlessUnit, double>>
            {
                {DimensionlessUnit.ConstantValue, new Dictionary<DimensionlessUnit, double>{{DimensionlessUnit.Percent, 100.0}, {DimensionlessUnit.PerMille, 1000.0}}},
                {DimensionlessUnit.Percent, new Dictionary<DimensionlessUnit, double>{{DimensionlessUnit.ConstantValue, 0.01}, { DimensionlessUnit.PerMille, 10.0}}},
                {DimensionlessUnit.PerMille, new Dictionary<DimensionlessUnit, double>{{DimensionlessUnit.ConstantValue, 0.001}, {DimensionlessUnit.Percent, 0.1}}}
            };

        #endregion Fields

        #region Methods

        public double Convert(DimensionlessUnit fromUnit, DimensionlessUnit targetUnit, double value)
        {
            var convValue = value;
            if (fromUnit != targetUnit)
            {
                convValue *= GetConversionFactor(fromUnit, targetUnit);
            }
            return convValue;
        }

        private static double GetConversionFactor(DimensionlessUnit fromUnit, DimensionlessUnit targetUnit)
        {
            return conversionMatrix[fromUnit][targetUnit];
        }
        #endregion Methods
    }

    internal sealed class MassPerLengthConverter : IUnitConverter<MassPerLengthUnit>, IMassPerLengthConverter
    {
        #region Fields

        /// <summary>
        /// Declared through IDictionary, but the lookup behaves the same: a missing pair throws.
        /// Example: 10 PoundPerLinearFoot to KilogramPerMeter gives 10 * 1.488164 = 14.88164.
        /// </summary>
        private static readonly IDictionary<MassPerLengthUnit, IDictionary<MassPerLengthUnit, double>> conversionMatrix =
            new Dictionary<MassPerLengthUnit, IDictionary<MassPerLengthUnit, double>>
            {
                { MassPerLengthUnit.PoundPerLinearFoot, new Dictionary<MassPerLengthUnit, double> {{MassPerLengthUnit.KilogramPerMeter, 1.488164}}},
                { MassPerLengthUnit.KilogramPerMeter, new Dictionary<MassPerLengthUnit, double> {{MassPerLengthUnit.PoundPerLinearFoot, 0.6719689496587742}}}
            }; 

        #endregion Fields

        #region Methods

        public double Convert(MassPerLengthUnit fromUnit, MassPerLengthUnit targetUnit, double value)
        {
            // The conditional keeps the same rule as the other converters: equal units return the
            // value untouched, before any lookup happens.
            return fromUnit != targetUnit ? value*GetFactor(fromUnit, targetUnit) : value;
        }
        /// <summary>
        /// Unlike the private helpers in the other converters, this lookup is public and static, so
        /// callers can read the raw factor without an instance. It has no equal-unit shortcut, so
        /// asking for the factor between a unit and itself throws KeyNotFoundException.
        /// </summary>
        public static double GetFactor(MassPerLengthUnit fromUnit, MassPerLengthUnit targetUnit)
        {
            return conversionMatrix[fromUnit][targetUnit];
        }
        #endregion Methods
    }
    
    #endregion Primitive base converters
}
