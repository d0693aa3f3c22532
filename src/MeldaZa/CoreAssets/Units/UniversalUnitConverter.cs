/*
 * Offers unit conversion through static entry points that share one instance of each primitive
 * converter. Callers who know the unit type at compile time use the typed overloads, which forward
 * straight to the matching converter. Callers holding units only as Enum use the Enum overload,
 * which validates the pair and then dispatches through a table keyed by the runtime enum type.
 * That validation runs in a fixed order: nulls, a supported type, equal types, valid values, and
 * finally a registered dispatcher, each failing with its own exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CoreUtilities;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using UnitConversion;

namespace MeldaZa.CoreAssets.Units
{
    public static class UniversalUnitConverter
    {
        /// <summary>
        /// These instances are created once, when the class is first used. Every call shares them,
        /// whether it comes through the typed overloads or through the dispatch table below.
        /// </summary>
        private static readonly IUnitConverter<LengthUnit> lengthConverter = new LengthConverter();
        private static readonly IUnitConverter<AreaUnit> lengthSquaredConverter = new AreaConverter();
        private static readonly IUnitConverter<ForceUnit> forceConverter = new ForceUnitConverter();
        private static readonly IUnitConverter<MomentUnit> momentConverter = new MomentUnitConverter();
        private static readonly IUnitConverter<ForcePerLengthUnit> forcePerLengthConverter = new ForcePerLengthUnitConverter();
        private static readonly IUnitConverter<ForcePerAreaUnit> forcePerAreaConverter = new ForcePerAreaUnitConverter();
        private static readonly IUnitConverter<ForcePerVolumeUnit> forcePerVolumeConverter = new ForcePerVolumeUnitConverter();
        private static readonly IUnitConverter<AngleUnit> angleConverter = new AngleConverter();
        private static readonly IUnitConverter<MassPerVolumeUnit> massPerVolumeConverter = new MassPerVolumeConverter();
        private static readonly IUnitConverter<AreaPerLengthUnit> areaPerLengthConverter = new AreaPerLengthConverter();
        private static readonly IUnitConverter<DensityAndUnitWeightUnit> densityAndUnitWeightConverter = new DensityAndUnitWeightConverter();
        private static readonly IUnitConverter<DimensionlessUnit> dimensionlessConverter = new DimensionlessConverter();
        private static readonly IUnitConverter<MomentPerLengthUnit> momentPerLengthConverter = new MomentPerLengthConverter();
        private static readonly IUnitConverter<MomentPerAngleUnit> momentPerAngleConverter = new MomentPerAngleConverter();
        private static readonly IUnitConverter<AreaMomentOfInertiaUnit> areaMomentOfInertiaConverter = new AreaMomentOfInertiaConverter();
        private static readonly IUnitConverter<MassPerLengthUnit> massPerLengthConverter = new MassPerLengthConverter();
        /// <summary>
        /// Maps a runtime enum type to a lambda that unboxes both units to that type and calls the
        /// shared converter. The casts succeed only because the Enum overload has already required
        /// both arguments to have the key's type.
        /// </summary>
        private static readonly Dictionary<Type, Func<Enum, Enum, double, double>> convertMethodByUnitType = new Dictionary<Type, Func<Enum, Enum, double, double>>
        {
            { typeof(AngleUnit), (from, to, value) => angleConverter.Convert((AngleUnit)from, (AngleUnit)to, value) },
            { typeof(AreaPerLengthUnit), (from, to, value) => areaPerLengthConverter.Convert((AreaPerLengthUnit)from, (AreaPerLengthUnit)to, value) },
            { typeof(AreaUnit), (from, to, value) => lengthSquaredConverter.Convert((AreaUnit)from, (AreaUnit)to, value) },
            { typeof(DensityAndUnitWeightUnit), (from, to, value) => densityAndUnitWeightConverter.Convert((DensityAndUnitWeightUnit)from, (DensityAndUnitWeightUnit)to, value) },
            { typeof(DimensionlessUnit), (from, to, value) => dimensionlessConverter.Convert((DimensionlessUnit)from, (DimensionlessUnit)to, value) },
            { typeof(ForcePerAreaUnit), (from, to, value) => forcePerAreaConverter.Convert((ForcePerAreaUnit)from, (ForcePerAreaUnit)to, value) },
            { typeof(ForcePerLengthUnit), (from, to, value) => forcePerLengthConverter.Convert((ForcePerLengthUnit)from, (ForcePerLengthUnit)to, value) },
            { typeof(ForcePerVolumeUnit), (from, to, value) => forcePerVolumeConverter.Convert((ForcePerVolumeUnit)from, (ForcePerVolumeUnit)to, value) },
            { typeof(ForceUnit), (from, to, value) => forceConverter.Convert((ForceUnit)from, (ForceUnit)to, value) },
            { typeof(LengthUnit), (from, to, value) => lengthConverter.Convert((LengthUnit)from, (LengthUnit)to, value) },
            { typeof(MassPerVolumeUnit), (from, to, value) => massPerVolumeConverter.Convert((MassPerVolumeUnit)from, (MassPerVolumeUnit)to, value) },
            { typeof(MomentPerAngleUnit), (from, to, value) => momentPerAngleConverter.Convert((MomentPerAngleUnit)from, (MomentPerAngleUnit)to, value) },
            { typeof(MomentPerLengthUnit), (from, to, value) => momentPerLengthConverter.Convert((MomentPerLengthUnit)from, (MomentPerLengthUnit)to, value) },
            { typeof(MomentUnit), (from, to, value) => momentConverter.Convert((MomentUnit)from, (MomentUnit)to, value) },
            { typeof(AreaMomentOfInertiaUnit), (from, to, value) => areaMomentOfInertiaConverter.Convert((AreaMomentOfInertiaUnit)from, (AreaMomentOfInertiaUnit)to, value) },
            { typeof(MassPerLengthUnit), (from, to, value) => massPerLengthConverter.Convert((MassPerLengthUnit)from, (MassPerLengthUnit)to, value) },
        };
        /// <summary>
        /// An argument statically typed as a concrete unit enum binds to one of these overloads at
        /// compile time rather than to the Enum overload, because an identity conversion beats the
        /// boxing conversion to Enum. None of the Enum overload's validation runs on this path.
        /// </summary>
        public static double Convert(LengthUnit fromUnit, LengthUnit targetUnit, double value) { return lengthConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(AreaUnit fromUnit, AreaUnit targetUnit, double value) { return lengthSquaredConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(ForceUnit fromUnit, ForceUnit targetUnit, double value) { return forceConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(MomentUnit fromUnit, MomentUnit targetUnit, double value) { return momentConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(ForcePerLengthUnit fromUnit, ForcePerLengthUnit targetUnit, double value) { return forcePerLengthConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(ForcePerAreaUnit fromUnit, ForcePerAreaUnit targetUnit, double value) { return forcePerAreaConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(ForcePerVolumeUnit fromUnit, ForcePerVolumeUnit targetUnit, double value) { return forcePerVolumeConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(AngleUnit fromUnit, AngleUnit targetUnit, double value) { return angleConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(MassPerVolumeUnit fromUnit, MassPerVolumeUnit targetUnit, double value) { return massPerVolumeConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(DensityAndUnitWeightUnit fromUnit, DensityAndUnitWeightUnit targetUnit, double value) { return densityAndUnitWeightConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(AreaPerLengthUnit fromUnit, AreaPerLengthUnit targetUnit, double value) { return areaPerLengthConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(DimensionlessUnit fromUnit, DimensionlessUnit targetUnit, double value) { return dimensionlessConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(MomentPerLengthUnit fromUnit, MomentPerLengthUnit targetUnit, double value) { return momentPerLengthConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(MomentPerAngleUnit fromUnit, MomentPerAngleUnit targetUnit, double value) { return momentPerAngleConverter.Convert(fromUnit, targetUnit, value); }
        public static double Convert(AreaMomentOfInertiaUnit fromUnit, AreaMomentOfInertiaUnit targetUnit, double value) { return areaMomentOfInertiaConverter.Convert(fromUnit, targetUnit, value); }
        /// <summary>
        /// Converts between two units known only as Enum. Each kind of bad input fails early with
        /// its own exception, instead of a cast or lookup failing inside a converter. On success
        /// the result comes from the same shared converter instance the typed overloads use.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public static double Convert(Enum fromUnit, Enum targetUnit, double value)
        {
            // Both null checks come before GetType below, which needs a non-null receiver.
            Guard.RequireNotNull(fromUnit, nameof(fromUnit), Component.Units, "{F46132CA-241B-4D6F-ABC9-09CD4F8F63F5}");
            Guard.RequireNotNull(targetUnit, nameof(targetUnit), Component.Units, "{0E788AAA-B271-4B8B-BF9F-358FDFA3F27A}");
            var fromUnitType = fromUnit.GetType();
            var targetUnitType = targetUnit.GetType();
            // Only the source type is tested for support. The target type needs no test of its
            // own, because the next check demands that it equals the source type.
            if (!SupportedUnits.IsSupported(fromUnitType))
            {
                throw new InvalidParameterException(nameof(fromUnitType), Strings.StringSpecifiedUnitTypeIsNotSupported.Translate(),
                                            "{133D157E-E76C-4F6D-B9BB-C81061637839}", Component.Units, ErrorCode.NotSupported);
            }
            // Units of different kinds are refused here with ErrorCode2.ConversionNotPossible
            // rather than ErrorCode.NotSupported, which keeps this case apart from unsupported
            // types or values. This check also guarantees that the casts inside the dispatch
            // lambdas succeed.
            if (fromUnitType != targetUnitType)
            {
                throw new InvalidParameterException(nameof(fromUnit), Strings.StringConversionBetweenTheSpecifiedUnitsIsNotPossible.Translate(), "{6AD5ED07-0045-401E-9D9E-3699D12CD99B}",
                                            Component.Units, ErrorCode.None, ErrorCode2.ConversionNotPossible);
            }
            // A supported type does not settle the value, since C# allows any integer to be cast
            // to an enum type. Each unit is therefore tested on its own, and each failure reports
            // the name of the offending argument.
            if (!SupportedUnits.IsValid(fromUnit))
            {
                throw new InvalidParameterException(nameof(fromUnit), Strings.StringTheSpecifiedUnitInNotSupported.Translate(), "{331741E9-41EB-4749-9DC0-6E2CA5740D7C}",
                                            Component.Units, ErrorCode.NotSupported);
            }
            if (!SupportedUnits.IsValid(targetUnit))
            {
                throw new InvalidParameterException(nameof(targetUnit), Strings.StringTheSpecifiedUnitInNotSupported.Translate(), "{C6698A61-54EC-4D2D-95F7-2EBBBA02536D}",
                                            Component.Units, ErrorCode.NotSupported);
            }
            // TryGetValue leaves convertMethod null when the type has no entry. A type accepted by
            // SupportedUnits but absent from the table therefore ends in the exception below
            // instead of a KeyNotFoundException.
            convertMethodByUnitType.TryGetValue(fromUnitType, out var convertMethod);
            if (convertMethod == null)
            {
                throw new InvalidParameterException(nameof(fromUnit), Strings.StringConversionBetweenTheSpecifiedUnitsIsNotPossible.Translate(), "{B98EC060-FE5E-48E2-9E32-CAA388B616E7}",
                                            Component.Units, ErrorCode.None, ErrorCode2.ConversionNotPossible);
            }
            // Example: once past the checks, Convert((Enum)DimensionlessUnit.Percent,
            // (Enum)DimensionlessUnit.ConstantValue, 5) finds the DimensionlessUnit lambda and
            // returns 5 * 0.01 = 0.05 from the shared DimensionlessConverter.
            return convertMethod(fromUnit, targetUnit, value);
        }
    }
}
