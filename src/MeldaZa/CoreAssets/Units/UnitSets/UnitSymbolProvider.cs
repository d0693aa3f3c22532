/*
 * Keeps one UnitSymbol for each member of the unit enums in a static dictionary filled once by the
 * static constructor, and looks symbols up by the boxed enum value. The dictionary compares keys
 * by enum type as well as number, so AngleUnit.Degree and AreaUnit.MillimeterSquared, both 0, get
 * separate entries. GetUnitSymbol is the static read path; the refresh method on the single
 * instance rebuilds the bracketed strings of every stored symbol.
 */
using System;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.Units.UnitSets
{
    /// <summary>
    /// Gives the symbol of every unit of the unit enums. Each unit has one shared symbol instance,
    /// so symbols can be compared by reference.
    /// </summary>
    public sealed class UnitSymbolProvider
    {
        /// <summary>
        /// Filled only by Add calls in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<Enum, IUnitSymbol> symbols = new Dictionary<Enum, IUnitSymbol>();

        /// <summary>
        /// Runs once before first use of the type; the runtime makes other threads wait until it
        /// ends, so lookups see the full table.
        /// </summary>
        static UnitSymbolProvider()
        {
            // With no alternative given, the alternative symbol repeats the symbol, so m has m as
            // both.
            Add(LengthUnit.Meter, "m");
            Add(LengthUnit.Centimeter, "cm");
            Add(LengthUnit.Millimeter, "mm");
            Add(LengthUnit.Yard, "yd");
            Add(LengthUnit.Foot, "ft");
            Add(LengthUnit.Inch, "in");
            Add(LengthUnit.FootInch, "ft-in");
            Add(LengthUnit.Point, "pt");

            // The second string is a plain-text spelling without superscripts, kept as the
            // alternative symbol.
            Add(AreaUnit.MillimeterSquared, "mm²", "mm2");
            Add(AreaUnit.CentimeterSquared, "cm²", "cm2");
            Add(AreaUnit.MeterSquared, "m²", "m2");
            Add(AreaUnit.InchSquared, "in²", "in2");
            Add(AreaUnit.FootSquared, "ft²", "ft2");
            Add(AreaUnit.YardSquared, "yd²", "yd2");

            Add(ForceUnit.Newton, "N");
            Add(ForceUnit.KiloNewton, "kN");
            Add(ForceUnit.KilogramForce, "kgf");
            Add(ForceUnit.PoundForce, "lbf");
            Add(ForceUnit.KiloPoundForce, "kip");

            Add(MomentUnit.NewtonMillimeter, "N·mm", "N*mm");
            Add(MomentUnit.NewtonMeter, "N·m", "N*m");
            Add(MomentUnit.KiloNewtonMeter, "kN·m", "kN*m");
            Add(MomentUnit.KilogramForceMeter, "kgf·m", "kgf*m");
            Add(MomentUnit.InchPoundForce, "lbf·in", "lbf*in");
            Add(MomentUnit.InchKiloPoundForce, "kip·in", "kip*in");
            Add(MomentUnit.FootPoundForce, "lbf·ft", "lbf*ft");
            Add(MomentUnit.FootKiloPoundForce, "kip·ft", "kip*ft");

            Add(ForcePerLengthUnit.NewtonPerMeter, "N/m");
            Add(ForcePerLengthUnit.KiloNewtonPerMeter, "kN/m");
            Add(ForcePerLengthUnit.KiloNewtonPerMillimeter, "kN/mm");
            Add(ForcePerLengthUnit.MegaNewtonPerMeter, "MN/m");
            Add(ForcePerLengthUnit.PoundForcePerInch, "lbf/in");
            Add(ForcePerLengthUnit.PoundForcePerFoot, "lbf/ft");
            Add(ForcePerLengthUnit.KiloPoundForcePerInch, "kip/in");
            Add(ForcePerLengthUnit.KiloPoundForcePerFoot, "kip/ft");

            Add(ForcePerAreaUnit.Pascal, "Pa");
            Add(ForcePerAreaUnit.Kilopascal, "kPa");
            Add(ForcePerAreaUnit.MegaPascal, "MPa");
            Add(ForcePerAreaUnit.GigaPascal, "GPa");
            Add(ForcePerAreaUnit.KiloNewtonPerSquareMeter, "kN/m²", "kN/m2");
            Add(ForcePerAreaUnit.NewtonPerSquareMillimeter, "N/mm²", "N/mm2");
            Add(ForcePerAreaUnit.PoundForcePerSquareInch, "psi");
            Add(ForcePerAreaUnit.PoundForcePerSquareFoot, "psf");
            Add(ForcePerAreaUnit.KiloPoundForcePerSquareInch, "ksi");
            Add(ForcePerAreaUnit.KiloPoundForcePerSquareFoot, "ksf");

            Add(ForcePerVolumeUnit.NewtonPerCubicMeter, "N/m³", "N/m3");
            Add(ForcePerVolumeUnit.KiloNewtonPerCubicMeter, "kN/m³", "kN/m3");
            Add(ForcePerVolumeUnit.MegaNewtonPerCubicMeter, "MN/m³", "MN/m3");
            Add(ForcePerVolumeUnit.PoundForcePerCubicInch, "lbf/in³", "lbf/in3");
            // This instance belongs to the ForcePerVolumeUnit member; the DensityAndUnitWeightUnit
            // member with the same text below is a separate instance, so a reference comparison
            // with it is false.
            PoundForceCubicFootSymbol = Add(ForcePerVolumeUnit.PoundForcePerCubicFoot, "lbf/ft³", "pcf");
            Add(ForcePerVolumeUnit.KiloPoundForcePerCubicFoot, "kip/ft³", "kcf");

            // Likewise the MassPerVolumeUnit instance, not the DensityAndUnitWeightUnit one added
            // next.
            KilogramCubicMeterSymbol = Add(MassPerVolumeUnit.KilogramPerCubicMeter, "kg/m³", "kg/m3");

            Add(DensityAndUnitWeightUnit.KilogramPerCubicMeter, "kg/m³", "kg/m3");
            Add(DensityAndUnitWeightUnit.PoundForcePerCubicFoot, "lbf/ft³", "pcf");

            Add(AngleUnit.Degree, "°", "deg");
            Add(AngleUnit.Radian, "rad");

            Add(DimensionlessUnit.ConstantValue, string.Empty);
            Add(DimensionlessUnit.Percent, "%");
            Add(DimensionlessUnit.PerMille, "‰", "permille");

            Add(AreaPerLengthUnit.MillimeterSquaredPerMeter, "mm²/m", "mm2/m");
            Add(AreaPerLengthUnit.CentimeterSquaredPerMeter, "cm²/m", "cm2/m");
            Add(AreaPerLengthUnit.InchSquaredPerFoot, "in²/ft", "in2/ft");
            Add(AreaPerLengthUnit.InchSquaredPerInch, "in²/in", "in2/in");

            Add(MomentPerLengthUnit.NewtonMeterPerMeter, "N·m/m", "N*m/m");
            // N·m/m reduces to N, so this member shows N; it is still an instance apart from the
            // one of ForceUnit.Newton.
            Add(MomentPerLengthUnit.Newton, "N");
            Add(MomentPerLengthUnit.KiloNewtonMeterPerMeter, "kN·m/m", "kN*m/m");
            Add(MomentPerLengthUnit.KiloNewton, "kN");
            Add(MomentPerLengthUnit.InchPoundForcePerInch, "lbf·in/in", "lbf*in/in");
            Add(MomentPerLengthUnit.PoundForce, "lbf");
            Add(MomentPerLengthUnit.FootKiloPoundForcePerFoot, "kip·ft/ft", "kip*ft/ft");
            Add(MomentPerLengthUnit.KiloPoundForce, "kip");

            Add(MomentPerAngleUnit.KiloNewtonMeterPerRadian, "kN·m/rad", "kN*m/rad");
            Add(MomentPerAngleUnit.MegaNewtonMeterPerRadian, "MN·m/rad", "MN*m/rad");
            Add(MomentPerAngleUnit.FootKiloPoundForcePerRadian, "kip·ft/rad", "kip*ft/rad");
            Add(MomentPerAngleUnit.InchPoundForcePerRadian, "lbf·in/rad", "lbf*in/rad");

            Add(AreaMomentOfInertiaUnit.MilimetersDoubleSquared, "mm⁴", "mm4");
            Add(AreaMomentOfInertiaUnit.InchesDoubleSquared, "in⁴", "in4");

            Add(MassPerLengthUnit.KilogramPerMeter, "kg/m");
            Add(MassPerLengthUnit.PoundPerLinearFoot, "lb/ft", "plf");
        }

        /// <summary>
        /// Private, so Instance is the only object; the lookups themselves are static.
        /// </summary>
        private UnitSymbolProvider()
        {
        }

        public static UnitSymbolProvider Instance { get; } = new UnitSymbolProvider();

        /// <summary>
        /// Set once in the static constructor and read-only afterwards.
        /// </summary>
        public static IUnitSymbol PoundForceCubicFootSymbol { get; }

        public static IUnitSymbol KilogramCubicMeterSymbol { get; }

        /// <summary>
        /// The symbol of the given unit (a member of one of the unit enums).
        /// </summary>
        public static IUnitSymbol GetUnitSymbol(Enum unit)
        {
            // Enum is a reference type, so callers can pass null; it is rejected before the
            // lookup, which would throw on a null key anyway.
            if (unit == null)
            {
                throw new ArgumentNullException(nameof(unit));
            }

            // Members never registered, such as a number cast to a unit enum, throw here rather
            // than returning null.
            if (!symbols.TryGetValue(unit, out IUnitSymbol symbol))
            {
                throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }

            return symbol;
        }

        /// <summary>
        /// Rebuilds the formatted strings of every symbol; called once at start-up, before any unit
        /// is formatted.
        /// </summary>
        public void NetStandard20Compat_BehaviourToMirrorCSharp9Change()
        {
            // Each refresh rebuilds only the bracketed strings from each symbol's own texts; the
            // dictionary itself is not changed.
            foreach (IUnitSymbol symbol in symbols.Values)
            {
                symbol.RefreshSymbols();
            }
        }

        private static IUnitSymbol Add(Enum unit, string symbol, string alternativeSymbol = null)
        {
            // unit.ToString() gives the member name, so the Name of LengthUnit.Meter is Meter.
            var unitSymbol = new UnitSymbol(unit.ToString(), symbol, alternativeSymbol ?? symbol);
            // Dictionary.Add throws on a member added twice; in the static constructor that makes
            // the type fail to initialize, rather than replacing the earlier symbol.
            symbols.Add(unit, unitSymbol);
            return unitSymbol;
        }
    }
}
