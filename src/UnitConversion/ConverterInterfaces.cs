/*
 * Names one converter contract per unit kind, each fixing the unit enum of IUnitConverter, so code
 * can ask for a force converter or a length converter by its own interface. None of these
 * interfaces adds members of its own. IUnitConversions is the one exception, with a single generic
 * Convert.
 */
using System;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion
{
    internal interface IAngleConverter : IUnitConverter<AngleUnit> { }

    internal interface IAreaConverter : IUnitConverter<AreaUnit> { }

    internal interface IAreaMomentOfInertiaConverter : IUnitConverter<AreaMomentOfInertiaUnit> { }

    internal interface IAreaPerLengthConverter : IUnitConverter<AreaPerLengthUnit> { }

    internal interface IDensityAndUnitWeightConverter : IUnitConverter<DensityAndUnitWeightUnit> { }

    internal interface IDimensionlessConverter : IUnitConverter<DimensionlessUnit> { }

    internal interface IForceConverter : IUnitConverter<ForceUnit> { }

    internal interface IForcePerAreaConverter : IUnitConverter<ForcePerAreaUnit> { }

    internal interface IForcePerLengthConverter : IUnitConverter<ForcePerLengthUnit> { }

    internal interface IForcePerVolumeConverter : IUnitConverter<ForcePerVolumeUnit> { }

    internal interface ILengthConverter : IUnitConverter<LengthUnit> { }

    internal interface IMassPerLengthConverter : IUnitConverter<MassPerLengthUnit> { }

    internal interface IMassPerVolumeConverter : IUnitConverter<MassPerVolumeUnit> { }

    internal interface IMomentConverter : IUnitConverter<MomentUnit> { }

    internal interface IMomentPerAngleConverter : IUnitConverter<MomentPerAngleUnit> { }

    internal interface IMomentPerLengthConverter : IUnitConverter<MomentPerLengthUnit> { }

    /// <summary>
    /// Converts a value of any supported unit kind, chosen by the unit enum type.
    /// </summary>
    internal interface IUnitConversions
    {
        /// <summary>
        /// Both units share one enum type T, so a call cannot mix unit kinds; the constraint limits
        /// T to non-nullable enums, and the result is the value expressed in dest.
        /// </summary>
        double Convert<T>(T src, T dest, double value) where T : struct, Enum;
    }
}
