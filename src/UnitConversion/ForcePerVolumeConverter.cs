/*
 * Converts between pound-force per cubic foot and kilogram per cubic meter with a single constant,
 * multiplying in one direction and dividing in the other. Any other pair of units throws.
 */
using System;
using UnitSetTypes;
using CoreUtilities;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.UnitSets;

namespace UnitConversion
{
    internal sealed class ForcePerVolumeConverter : UnitSetConverterBase
    {
        /// <summary>
        /// One pound-force per cubic foot expressed in kilograms per cubic meter; for example, an
        /// input of 2 gives 32.03692674792028.
        /// </summary>
        private const Double KilogramPerCubicMeterMultiplier = 16.01846337396014;

        public Double Convert(IUnit fromUnit, IUnit targetUnit, Double value)
        {
            Guard.RequireNotNull(fromUnit, nameof(fromUnit), Component.Units, "{3EEA4DE4-3783-4F46-96C7-5824429294A6}");
            Guard.RequireNotNull(targetUnit, nameof(targetUnit), Component.Units, "{2C9A4F72-430A-4AEB-8A1F-CD91C76776BD}");

            // Both the unit type and the symbol must agree; a force-per-volume type with any other
            // symbol falls through to the exception.
            Boolean fromUnitIsForcePorVolume =
                (typeof(ForcePerVolumeUnit) == fromUnit.UnitType) &&
                (typeof(MassPerVolumeUnit) == targetUnit.UnitType);

            if (fromUnitIsForcePorVolume &&
                fromUnit.UnitSymbol == UnitSymbolProvider.PoundForceCubicFootSymbol &&
                targetUnit.UnitSymbol == UnitSymbolProvider.KilogramCubicMeterSymbol)
            {
                return value * KilogramPerCubicMeterMultiplier;
            }

            Boolean targetUnitIsForcePorVolume =
                (typeof(ForcePerVolumeUnit) == targetUnit.UnitType) &&
                (typeof(MassPerVolumeUnit) == fromUnit.UnitType);

            if (targetUnitIsForcePorVolume &&
                fromUnit.UnitSymbol == UnitSymbolProvider.KilogramCubicMeterSymbol &&
                targetUnit.UnitSymbol == UnitSymbolProvider.PoundForceCubicFootSymbol)
            {
                // The reverse direction divides by the same constant, so the two paths are
                // inverses up to rounding.
                return value / KilogramPerCubicMeterMultiplier;
            }

            // Also reached when both units are the same, since neither branch handles that case.
            throw new InvalidParameterException(nameof(targetUnit), Strings.StringConversionBetweenTheSpecifiedUnitsIsNotPossible.Localize(),
                "{6AD5ED07-0045-401E-9D9E-3699D12CD99B}", Component.Units, ErrorCode.None, ErrorCode2.InvalidUnitConversion);
        }
    }
}
