/*
 * Resolves a primitive converter from the enum type chosen as TUnit and forwards every conversion
 * to it. The constructor looks up typeof(TUnit) in a static table of factory lambdas and keeps the
 * converter that lambda builds. It throws when nothing usable comes back, so a constructed
 * instance always holds a converter. Convert adds no checks of its own.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using UnitConversion;

namespace MeldaZa.CoreAssets.Units
{
    public sealed class UnitConverter<TUnit> : IUnitConverter<TUnit>
        where TUnit : struct, IComparable
    {
     
        #region Fields

        private readonly IUnitConverter<TUnit> converter;

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TUnit gets its own
        /// copy of this table. Only the lambda under the matching key ever runs. Its as-cast yields
        /// the converter because that converter implements IUnitConverter for exactly that unit
        /// type.
        /// </summary>
        private static readonly Dictionary<Type, Func<IUnitConverter<TUnit>>> createConverterByUnitTypeByName = new Dictionary<Type, Func<IUnitConverter<TUnit>>>
        {
            {typeof(LengthUnit), () => (object)new LengthConverter() as IUnitConverter<TUnit>},
            {typeof(AreaUnit), () => (object)new AreaConverter() as IUnitConverter<TUnit>},
            {typeof(ForceUnit), () => (object)new ForceUnitConverter() as IUnitConverter<TUnit>},
            {typeof(MomentUnit), () => (object)new MomentUnitConverter() as IUnitConverter<TUnit>},
            {typeof(ForcePerLengthUnit), () => (object)new ForcePerLengthUnitConverter() as IUnitConverter<TUnit>},
            {typeof(ForcePerAreaUnit), () => (object)new ForcePerAreaUnitConverter() as IUnitConverter<TUnit>},
            {typeof(ForcePerVolumeUnit), () => (object)new ForcePerVolumeUnitConverter() as IUnitConverter<TUnit>},
            {typeof(AngleUnit), () => (object)new AngleConverter() as IUnitConverter<TUnit>},
            {typeof(MassPerVolumeUnit), () => (object)new MassPerVolumeConverter() as IUnitConverter<TUnit>},
            {typeof(DensityAndUnitWeightUnit), () => (object)new DensityAndUnitWeightConverter() as IUnitConverter<TUnit>},
            {typeof(AreaPerLengthUnit), () => (object)new AreaPerLengthConverter() as IUnitConverter<TUnit>},
            {typeof(DimensionlessUnit), () => (object)new DimensionlessConverter() as IUnitConverter<TUnit>},
            {typeof(MomentPerAngleUnit), () => (object)new MomentPerAngleConverter() as IUnitConverter<TUnit>},
            {typeof(MomentPerLengthUnit), () => (object)new MomentPerLengthConverter() as IUnitConverter<TUnit>},
            {typeof(AreaMomentOfInertiaUnit), () => (object)new AreaMomentOfInertiaConverter() as IUnitConverter<TUnit>},
            {typeof(MassPerLengthUnit), () => (object)new MassPerLengthConverter() as IUnitConverter<TUnit>},
        };
        #endregion Fields

        #region Constructors

        public UnitConverter()
        {
            // Each instance builds its own fresh converter; an unlisted TUnit leaves the field
            // null.
            if (createConverterByUnitTypeByName.TryGetValue(typeof(TUnit), out var createFunc))
            {
                converter = createFunc();
            }

            // Catches both an unlisted TUnit and a factory whose as-cast produced null, and turns
            // either into an InvalidOperationException with a translated message.
            if (converter == null)
            {
                throw new InvalidOperationException(Strings.StringSpecifiedUnitTypeIsNotSupported.Translate());
            }
        }
        #endregion Constructors

        #region Methods

        public double Convert(TUnit fromUnit, TUnit targetUnit, double value)
        {
            return converter.Convert(fromUnit, targetUnit, value);
        }

        #endregion Methods
    }
}
