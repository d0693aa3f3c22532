/*
 * Converts numeric values between measurement units. UnitConverter2 offers one Convert overload
 * per unit enum and a generic Convert<T> that picks the overload from T's runtime type. Each
 * overload hands the call to one converter object held in a readonly field. SupportedUnits lists
 * the unit enum types and says whether a type or enum value belongs to them. The table-driven
 * converters multiply by a factor looked up as table[source][destination], skipping the lookup
 * when both units match. Defining CODE_ANALYSIS keeps the conditional SuppressMessage attribute
 * below in the compiled metadata.
 */
#define CODE_ANALYSIS

namespace UnitConversion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using CoreUtilities;

    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Units;

    /// <summary>
    /// Facade over the per-kind converters. Every specific interface it implements is satisfied by
    /// the overloads below, so one object can be passed wherever any single unit converter is
    /// expected.
    /// </summary>
    internal sealed class UnitConverter2 : IUnitConverter<AreaMomentOfInertiaUnit>,
                                           IUnitConverter<DensityAndUnitWeightUnit>,
                                           IUnitConverter<DimensionlessUnit>,
                                           IUnitConverter<MassPerLengthUnit>,
                                           IUnitConverter<AngleUnit>,
                                           IUnitConverter<AreaUnit>,
                                           IUnitConverter<AreaPerLengthUnit>,
                                           IUnitConverter<ForceUnit>,
                                           IUnitConverter<ForcePerAreaUnit>,
                                           IUnitConverter<ForcePerLengthUnit>,
                                           IUnitConverter<ForcePerVolumeUnit>,
                                           IUnitConverter<LengthUnit>,
                                           IUnitConverter<MassPerVolumeUnit>,
                                           IUnitConverter<MomentUnit>,
                                           IUnitConverter<MomentPerAngleUnit>,
                                           IUnitConverter<MomentPerLengthUnit>,
                                           IAreaMomentOfInertiaConverter,
                                           IDensityAndUnitWeightConverter,
                                           IDimensionlessConverter,
                                           IMassPerLengthConverter,
                                           IUnitConversions,
                                           IAngleConverter,
                                           IAreaConverter,
                                           IAreaPerLengthConverter,
                                           IForceConverter,
                                           IForcePerAreaConverter,
                                           IForcePerLengthConverter,
                                           IForcePerVolumeConverter,
                                           ILengthConverter,
                                           IMassPerVolumeConverter,
                                           IMomentConverter,
                                           IMomentPerAngleConverter,
                                           IMomentPerLengthConverter
    {
        // Created once when the type is initialized, so every caller that goes through Instance
        // shares the same converter fields.
        public static IUnitConversions Instance { get; } = new UnitConverter2(); 

        // Generic entry point for callers that hold units only as a type parameter. It compares
        // typeof(T) against each supported enum in turn and calls the matching overload. For
        // example, Convert(AngleUnit.Degree, AngleUnit.Radian, 180.0) reaches the AngleUnit
        // overload and returns about 3.14159.
        public double Convert<T>(T src, T dest, double value)          where T: struct, Enum
        {
            var type = typeof(T);
            // T cannot be cast straight to a concrete enum, so each branch boxes to object and
            // unboxes to the enum that the type check just confirmed. The branches test distinct
            // types, so their order does not change the result.
            if (type == typeof(AngleUnit))
                return Convert((AngleUnit)(object)src, (AngleUnit)(object)dest, value);
            if (type == typeof(AreaUnit))
                return Convert((AreaUnit)(object)src, (AreaUnit)(object)dest, value);
            if (type == typeof(AreaMomentOfInertiaUnit))
                return Convert((AreaMomentOfInertiaUnit)(object)src, (AreaMomentOfInertiaUnit)(object)dest, value);
            if (type == typeof(AreaPerLengthUnit))
                return Convert((AreaPerLengthUnit)(object)src, (AreaPerLengthUnit)(object)dest, value);
            if (type == typeof(DensityAndUnitWeightUnit))
                return Convert((DensityAndUnitWeightUnit)(object)src, (DensityAndUnitWeightUnit)(object)dest, value);
            if (type == typeof(DimensionlessUnit))
                return Convert((DimensionlessUnit)(object)src, (DimensionlessUnit)(object)dest, value);
            if (type == typeof(ForceUnit))
                return Convert((ForceUnit)(object)src, (ForceUnit)(object)dest, value);
            if (type == typeof(ForcePerAreaUnit))
                return Convert((ForcePerAreaUnit)(object)src, (ForcePerAreaUnit)(object)dest, value);
            if (type == typeof(ForcePerLengthUnit))
                return Convert((ForcePerLengthUnit)(object)src, (ForcePerLengthUnit)(object)dest, value);
            if (type == typeof(ForcePerVolumeUnit))
                return Convert((ForcePerVolumeUnit)(object)src, (ForcePerVolumeUnit)(object)dest, value);
            if (type == typeof(LengthUnit))
                return Convert((LengthUnit)(object)src, (LengthUnit)(object)dest, value);
            if (type == typeof(MassPerLengthUnit))
                return Convert((MassPerLengthUnit)(object)src, (MassPerLengthUnit)(object)dest, value);
            if (type == typeof(MassPerVolumeUnit))
                return Convert((MassPerVolumeUnit)(object)src, (MassPerVolumeUnit)(object)dest, value);
            if (type == typeof(MomentUnit))
                return Convert((MomentUnit)(object)src, (MomentUnit)(object)dest, value);
            if (type == typeof(MomentPerAngleUnit))
                return Convert((MomentPerAngleUnit)(object)src, (MomentPerAngleUnit)(object)dest, value);
            if (type == typeof(MomentPerLengthUnit))
                return Convert((MomentPerLengthUnit)(object)src, (MomentPerLengthUnit)(object)dest, value);

            // Reached for any enum type outside the sixteen checked above. Keep this list in step
            // with SupportedUnits._unitTypes, or IsSupported can report true for a type that this
            // method rejects.
            throw new NotSupportedException($"Unit {type.Name} not supported".Localize());
        }

        public double Convert(AngleUnit src, AngleUnit dest, double value)
        {
            return _conv_to_angle.Convert(src, dest, value);
        }

        public double Convert(AreaUnit src, AreaUnit dest, double value)
        {
            return _conv_area.Convert(src, dest, value);
        }

        public double Convert(AreaMomentOfInertiaUnit src, AreaMomentOfInertiaUnit dest, double value)
        {
            return _conv_imom_aux.Convert(src, dest, value);
        }

        public double Convert(AreaPerLengthUnit src, AreaPerLengthUnit dest, double value)
        {
            return _conv_area_per_length_aux.Convert(src, dest, value);
        }

        // Density and unit weight go through the DensityAndUnitWeightConverter instance, which is
        // held in the field named _conv_mass_per_volume.
        public double Convert(DensityAndUnitWeightUnit src, DensityAndUnitWeightUnit dest, double value)
        {
            return _conv_mass_per_volume.Convert(src, dest, value);
        }

        public double Convert(DimensionlessUnit src, DimensionlessUnit dest, double value)
        {
            return _conv_no_units.Convert(src, dest, value);
        }

        public double Convert(ForceUnit src, ForceUnit dest, double value)
        {
            return _conv_force_aux.Convert(src, dest, value);
        }

        public double Convert(ForcePerAreaUnit src, ForcePerAreaUnit dest, double value)
        {
            return _conv_force_per_area_aux.Convert(src, dest, value);
        }

        public double Convert(ForcePerLengthUnit src, ForcePerLengthUnit dest, double value)
        {
            return _conv_force_per_length_aux.Convert(src, dest, value);
        }

        public double Convert(ForcePerVolumeUnit src, ForcePerVolumeUnit dest, double value)
        {
            return _conv_force_per_volume_aux.Convert(src, dest, value);
        }

        public double Convert(LengthUnit src, LengthUnit dest, double value)
        {
            return _conv_length.Convert(src, dest, value);
        }

        public double Convert(MassPerLengthUnit src, MassPerLengthUnit dest, double value)
        {
            return _conv_mass_per_length.Convert(src, dest, value);
        }

        // MassPerVolumeUnit goes through the separate MassPerVolumeConverter held in
        // _conv_mass_per_volume_aux, which hands back the value unchanged.
        public double Convert(MassPerVolumeUnit src, MassPerVolumeUnit dest, double value)
        {
            return _conv_mass_per_volume_aux.Convert(src, dest, value);
        }

        public double Convert(MomentUnit src, MomentUnit dest, double value)
        {
            return _conv_moment_aux.Convert(src, dest, value);
        }

        public double Convert(MomentPerAngleUnit src, MomentPerAngleUnit dest, double value)
        {
            return _conv_moment_per_angle_aux.Convert(src, dest, value);
        }

        public double Convert(MomentPerLengthUnit src, MomentPerLengthUnit dest, double value)
        {
            return _conv_moment_per_length_aux.Convert(src, dest, value);
        }

        // One converter per unit kind, built when this instance is constructed and never
        // reassigned. Each overload above reads exactly one of these fields.
        readonly AngleConverter _conv_to_angle = new AngleConverter();

        readonly AreaConverter _conv_area = new AreaConverter();
        readonly DensityAndUnitWeightConverter _conv_mass_per_volume = new DensityAndUnitWeightConverter();

        readonly DimensionlessConverter _conv_no_units = new DimensionlessConverter();
        readonly ForceUnitConverter _conv_force_aux = new ForceUnitConverter();
        readonly ForcePerAreaUnitConverter _conv_force_per_area_aux = new ForcePerAreaUnitConverter();
        readonly ForcePerLengthUnitConverter _conv_force_per_length_aux = new ForcePerLengthUnitConverter();
        readonly ForcePerVolumeUnitConverter _conv_force_per_volume_aux = new ForcePerVolumeUnitConverter();
        readonly LengthConverter _conv_length = new LengthConverter();
        readonly MassPerLengthConverter _conv_mass_per_length = new MassPerLengthConverter();
        readonly MassPerVolumeConverter _conv_mass_per_volume_aux = new MassPerVolumeConverter();
        readonly MomentUnitConverter _conv_moment_aux = new MomentUnitConverter();
        readonly MomentPerAngleConverter _conv_moment_per_angle_aux = new MomentPerAngleConverter();
        readonly MomentPerLengthConverter _conv_moment_per_length_aux = new MomentPerLengthConverter();

        readonly AreaMomentOfInertiaConverter _conv_imom_aux = new AreaMomentOfInertiaConverter();
        readonly AreaPerLengthConverter _conv_area_per_length_aux = new AreaPerLengthConverter();
    }

    /// <summary>
    /// Registry of the enum types treated as units, with lookups that other code uses before
    /// converting or listing unit values.
    /// </summary>
    internal static class SupportedUnits
    {
        /// <summary>
        /// Kept as a method even though it returns a fixed array.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static IEnumerable<Type> GetUnitTypes()
        {
            return _unitTypes;
        }

        public static bool IsSupported(Type type)
        {
            // Exact type match by a linear scan of the sixteen entries, so a type that is merely
            // related to a listed enum is not accepted.
            return _unitTypes.Contains(type);
        }

        /// <summary>
        /// Returns null rather than an empty list when T is not a listed unit type, so callers must
        /// check for null. For a listed type, it lists every declared enum value as T.
        /// </summary>
        public static IList<T> GetValues<T>()
        {
            var type = typeof(T);
            return IsSupported(type) ? Enum.GetValues(type).OfType<T>().ToList() : null;
        }

        /// <summary>
        /// Untyped counterpart of GetValues&lt;T&gt; for callers holding only a Type. It yields
        /// boxed Enum values lazily, and returns null for types that are not listed.
        /// </summary>
        public static IEnumerable GetValues(Type type)
        {
            return IsSupported(type) ? Enum.GetValues(type).OfType<Enum>() : null;
        }

        /// <summary>
        /// True only when the value's enum type is listed and the value equals a declared member. A
        /// number cast to a listed enum, such as (LengthUnit)999, passes the type check but fails
        /// the Any unless some member has that number.
        /// </summary>
        public static bool IsValid(Enum unitCode)
        {
            // unitCode goes to Guard.RequireNotNull before GetType is called on it below.
            Guard.RequireNotNull(unitCode, "unitCode", Component.Units, "{0A2667F2-31E8-4266-96A2-80E647263A6C}");
            var type = unitCode.GetType();
            // The OfType<ValueType> step only gives the boxed members a type that Any can pass to
            // unitCode.Equals. Equals on a boxed enum compares both type and value.
            return IsSupported(type) &&
                   GetValues(type).OfType<ValueType>().Any(unitCode.Equals);
        }

        /// <summary>
        /// Membership set for IsSupported, and also the order in which GetUnitTypes yields the
        /// types. It holds the same sixteen enums that Convert&lt;T&gt; dispatches on.
        /// </summary>
        private static readonly Type[] _unitTypes =
        {
            typeof(LengthUnit),
            typeof(AreaUnit),
            typeof(ForceUnit),
            typeof(MomentUnit),
            typeof(ForcePerLengthUnit),
            typeof(ForcePerAreaUnit),
            typeof(ForcePerVolumeUnit),
            typeof(AngleUnit),
            typeof(MassPerVolumeUnit),
            typeof(DensityAndUnitWeightUnit),
            typeof(AreaPerLengthUnit),
            typeof(DimensionlessUnit),
            typeof(MomentPerLengthUnit),
            typeof(MomentPerAngleUnit),
            typeof(AreaMomentOfInertiaUnit),
            typeof(MassPerLengthUnit),
        };
    }

    /// <summary>
    /// Converts between degrees and radians by multiplying with a table factor.
    /// </summary>
    internal sealed class AngleConverter : IUnitConverter<AngleUnit>, IAngleConverter 
    {
        public double Convert(AngleUnit src, AngleUnit dest, double value)
        {
            // Equal units return the input untouched, so the table needs no identity entries. Any
            // other pair is looked up, and a pair missing from the table makes the dictionary
            // indexer throw KeyNotFoundException.
            var convert = value;
            if (src != dest) convert *= GetValue(src, dest);
            return convert;
        }

        static double GetValue(AngleUnit src, AngleUnit dest)
        {
            return _values[src][dest];
        }

        /// <summary>
        /// Outer key is the source unit and inner key is the destination. Degree to Radian stores
        /// pi/180 as a literal, while Radian to Degree computes 180/Math.PI, so converting 1 radian
        /// gives about 57.2958 degrees.
        /// </summary>
        static readonly Dictionary<AngleUnit, Dictionary<AngleUnit, double>> _values = 
            new Dictionary<AngleUnit, Dictionary<AngleUnit, double>>
            {
                {
                    AngleUnit.Degree, new Dictionary<AngleUnit, double>
                                      {
                                          {AngleUnit.Radian, 0.0174532925199433},
                                      }
                },
                {
                    AngleUnit.Radian, new Dictionary<AngleUnit, double>
                                      {
                                          {AngleUnit.Degree, 180 / System.Math.PI},
                                      }
                }
            };
    }

    /// <summary>
    /// Converts area per length between metric and inch-based units using a full four by four
    /// factor table.
    /// </summary>
    internal sealed class AreaPerLengthConverter : IUnitConverter<AreaPerLengthUnit>, IAreaPerLengthConverter
    {
        public double Convert(AreaPerLengthUnit src, AreaPerLengthUnit dest, double value)
        {
            var convert = value;
            // The identity shortcut means the table's diagonal entries of 1 are read only through
            // direct calls to GetFactor.
            if (src != dest) convert *= GetFactor(src, dest);
            return convert;
        }

        /// <summary>
        /// Public so callers can fetch the raw multiplier for a pair without converting a value. It
        /// throws KeyNotFoundException for units not in the table.
        /// </summary>
        public static double GetFactor(AreaPerLengthUnit src, AreaPerLengthUnit dest)
        {
            return _values[src][dest];
        }

        /// <summary>
        /// Each factor equals destination units per one source unit. For example, 1 in²/in is
        /// 645.16 mm² over 0.0254 m, which gives 25400 mm²/m. Likewise 1 in²/ft is 645.16 / 0.3048,
        /// about 2116.67 mm²/m, so 2 in²/ft converts to about 4233.33 mm²/m.
        /// </summary>
        static readonly IDictionary<AreaPerLengthUnit, IDictionary<AreaPerLengthUnit, double>> _values
            = new Dictionary<AreaPerLengthUnit, IDictionary<AreaPerLengthUnit, double>>
              {
                  {
                      AreaPerLengthUnit.MillimeterSquaredPerMeter,
                      new Dictionary<AreaPerLengthUnit, double>
                      {
                          {AreaPerLengthUnit.MillimeterSquaredPerMeter, 1},
                          {AreaPerLengthUnit.CentimeterSquaredPerMeter, 0.01},
                          {AreaPerLengthUnit.InchSquaredPerFoot, 0.0004724409448818898},
                          {AreaPerLengthUnit.InchSquaredPerInch, 3.937007874015748e-05}
                      }
                  },
                  {
                      AreaPerLengthUnit.CentimeterSquaredPerMeter,
                      new Dictionary<AreaPerLengthUnit, double>
                      {
                          {AreaPerLengthUnit.MillimeterSquaredPerMeter, 100},
                          {AreaPerLengthUnit.CentimeterSquaredPerMeter, 1},
                          {AreaPerLengthUnit.InchSquaredPerFoot, 0.04724409448818898},
                          {AreaPerLengthUnit.InchSquaredPerInch, 0.003937007874015748}
                      }
                  },
                  {
                      AreaPerLengthUnit.InchSquaredPerFoot,
                      new Dictionary<AreaPerLengthUnit, double>
                      {
                          {AreaPerLengthUnit.MillimeterSquaredPerMeter, 2116.666666666667},
                          {AreaPerLengthUnit.CentimeterSquaredPerMeter, 21.16666666666667},
                          {AreaPerLengthUnit.InchSquaredPerFoot, 1},
                          {AreaPerLengthUnit.InchSquaredPerInch, 0.08333333333333333}
                      }
                  },
                  {
                      AreaPerLengthUnit.InchSquaredPerInch,
                      new Dictionary<AreaPerLengthUnit, double>
                      {
                          {AreaPerLengthUnit.MillimeterSquaredPerMeter, 25400},
                          {AreaPerLengthUnit.CentimeterSquaredPerMeter, 254},
                          {AreaPerLengthUnit.InchSquaredPerFoot, 12},
                          {AreaPerLengthUnit.InchSquaredPerInch, 1}
                      }
                  }
              };
    }

    /// <summary>
    /// Returns the value as given for every pair of units, with no factor applied and no table
    /// lookup.
    /// </summary>
    internal sealed class MassPerVolumeConverter : IUnitConverter<MassPerVolumeUnit>, IMassPerVolumeConverter 
    {
        public double Convert(MassPerVolumeUnit src, MassPerVolumeUnit dest, double value)
        {
            return value;
        }
    }

    /// <summary>
    /// Converts rotational stiffness between metric and imperial moment-per-radian units with a
    /// four by four factor table.
    /// </summary>
    internal sealed class MomentPerAngleConverter : IUnitConverter<MomentPerAngleUnit>, IMomentPerAngleConverter
    {
        public double Convert(MomentPerAngleUnit src, MomentPerAngleUnit dest, double value)
        {
            // Same units skip the lookup. Otherwise the value is multiplied by _values[src][dest].
            // For example, 2.5 FootKiloPoundForcePerRadian gives 30000 InchPoundForcePerRadian.
            var convert = value;
            if (src != dest) convert *= GetValue(src, dest);
            return convert;
        }

        /// <summary>
        /// Direct nested indexing, so a source or destination without an entry throws
        /// KeyNotFoundException instead of returning a default factor.
        /// </summary>
        static double GetValue(MomentPerAngleUnit src, MomentPerAngleUnit dest)
        {
            return _values[src][dest];
        }

        /// <summary>
        /// Rows are source units and columns are destination units, and each pair of mirrored
        /// entries is reciprocal. The foot-kip to inch-pound factor of 12000 comes from 12 inches
        /// per foot times 1000 pounds per kip, and kilo to mega newton-metre is 0.001.
        /// </summary>
        static readonly IDictionary<MomentPerAngleUnit, IDictionary<MomentPerAngleUnit, double>> _values
            = new Dictionary<MomentPerAngleUnit, IDictionary<MomentPerAngleUnit, double>>
              {
                  {
                      MomentPerAngleUnit.KiloNewtonMeterPerRadian,
                      new Dictionary<MomentPerAngleUnit, double>
                      {
                          {MomentPerAngleUnit.KiloNewtonMeterPerRadian, 1},
                          {MomentPerAngleUnit.MegaNewtonMeterPerRadian, 0.001},
                          {MomentPerAngleUnit.InchPoundForcePerRadian, 8850.745791327185},
                          {MomentPerAngleUnit.FootKiloPoundForcePerRadian, 0.7375621492772654}
                      }
                  },
                  {
                      MomentPerAngleUnit.MegaNewtonMeterPerRadian,
                      new Dictionary<MomentPerAngleUnit, double>
                      {
                          {MomentPerAngleUnit.KiloNewtonMeterPerRadian, 1000},
                          {MomentPerAngleUnit.MegaNewtonMeterPerRadian, 1},
                          {MomentPerAngleUnit.InchPoundForcePerRadian, 8.850745791327184e+06},
                          {MomentPerAngleUnit.FootKiloPoundForcePerRadian, 737.5621492772653}
                      }
                  },
                  {
                      MomentPerAngleUnit.InchPoundForcePerRadian,
                      new Dictionary<MomentPerAngleUnit, double>
                      {
                          {MomentPerAngleUnit.KiloNewtonMeterPerRadian, 0.0001129848290276167},
                          {MomentPerAngleUnit.MegaNewtonMeterPerRadian, 1.129848290276167e-07},
                          {MomentPerAngleUnit.InchPoundForcePerRadian, 1},
                          {MomentPerAngleUnit.FootKiloPoundForcePerRadian, 8.333333333333333e-05}
                      }
                  },
                  {
                      MomentPerAngleUnit.FootKiloPoundForcePerRadian,
                      new Dictionary<MomentPerAngleUnit, double>
                      {
                          {MomentPerAngleUnit.KiloNewtonMeterPerRadian, 1.3558179483314},
                          {MomentPerAngleUnit.MegaNewtonMeterPerRadian, 0.0013558179483314},
                          {MomentPerAngleUnit.InchPoundForcePerRadian, 12000},
                          {MomentPerAngleUnit.FootKiloPoundForcePerRadian, 1}
                      }
                  }
              };
    }
}
