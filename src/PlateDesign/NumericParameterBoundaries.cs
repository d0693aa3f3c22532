/*
 * Defines the numeric validation limits for plate design input in the SI metric and US customary
 * unit systems, and the small holder classes that store them. DesignDefaults builds a
 * DesignSettings tree of ValueRange and CountRange objects from hard-coded numbers, with one
 * builder per unit system, and caches one instance of each in static properties. CreateBoundaries
 * picks the builder from the context's unit system. When the context's units differ from that
 * system's default units, it converts a freshly built copy with WallUnitsConverter and leaves the
 * cached instance untouched. The remaining classes are plain get/set holders that group the ranges
 * by topic.
 */
namespace PlateDesign
{
    using System;
    using App.UnitDisplay;
    using App.WallModelValidation;
    using Conversions;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
    using MeldaZa.CoreAssets.Units;
    using UnitConversion;
    using ValidationMetadata;

    /// <summary>
    /// Contain the values of boundaries before they are passed to the unit system 
    /// </summary>
    internal sealed class DesignDefaults
    {
        /// <summary>
        /// Largest position magnitude, in feet according to GetLengthLowerBound. The US builder
        /// uses it directly as the ± limit for plate position, grid location and grid first
        /// spacing, and GetLengthLowerBound converts it from feet.
        /// </summary>
        private const double MaximumPosition = 1e+09;
        /// <summary>
        /// Largest dimension in feet. The US builder uses it for the ± plate dimension limit and
        /// for the maximum of stiffener length and non-first grid spacing. GetLengthUpperBound
        /// converts it from feet, so for inches it returns 2e+09 × 12 = 2.4e+10.
        /// </summary>
        private const double MaximumDimension = 2e+09;
        /// <summary>
        /// Only the US builder uses this, for all six spring entries. The metric set writes its own
        /// literals (1.75e+08 for the D entries and 1.36e+09 for the R entries).
        /// </summary>
        private const double MaximumSpringStiffness = 1e+09;
        /// <summary>
        /// The US builder uses this as the ± bound for point force, point moment, linear force and
        /// uniform area force. The two eccentricity ranges use ±1000 instead.
        /// </summary>
        private const double MaximumLoad = 1e+09;

        /// <summary>
        /// Gets the default metric units.
        /// </summary>
        internal static IWallUnits DefaultMetricUnits { get; } = WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric);

        /// <summary>
        /// US customary counterpart of DefaultMetricUnits. CreateBoundaries compares the context's
        /// units against it whenever the context's system is not SIMetric.
        /// </summary>
        internal static IWallUnits DefaultEnglishUnits { get; } = WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary);

        /// <summary>
        /// Gets the metric boundaries.
        /// </summary>
        internal static DesignSettings MetricBoundaries { get; } = GetMetricBoundaries();

        /// <summary>
        /// Gets the Us boundaries
        /// </summary>
        internal static DesignSettings UsBoundaries { get; } = GetUsBoundaries();

        /// <summary>
        /// Converts the upper length bound given in feet to the provided unit
        /// </summary>
        /// <param name="unit">Unit</param>
        /// <returns>Upper length bound in the provided unit</returns>
        public static double GetLengthUpperBound(LengthUnit unit) =>
            ((IUnitConverter<LengthUnit>)UnitConverter2.Instance).Convert(LengthUnit.Foot, unit, MaximumDimension);

        /// <summary>
        /// Converts the lower length bound given in feet to the provided unit
        /// </summary>
        /// <param name="unit">Unit</param>
        /// <returns>Lower length bound in the provided unit</returns>
        public static double GetLengthLowerBound(LengthUnit unit) =>
            ((IUnitConverter<LengthUnit>)UnitConverter2.Instance).Convert(LengthUnit.Foot, unit, MaximumPosition);

        /// <summary>
        /// Get the boundaries matching the units of the passed context for both Metric and Us units
        /// </summary>
        /// <param name="context">Context holding the current units and unit system</param>
        /// <returns>DesignSettings</returns>
        public static DesignSettings CreateBoundaries(ValidationContext2 context)
        {
            // we take the default units of the unit system
            IWallUnits defaultUnits = context.UnitSystem == UnitSystem.SIMetric ? DefaultMetricUnits : DefaultEnglishUnits;

            // When the context already uses the system's default units, nothing needs converting,
            // so the cached static instance is returned. Every caller on this path shares that one
            // object, so changing it would change the limits seen by all later callers.
            if (WallUnitHelpers.AreUnitsEqual(context.Units, defaultUnits, false))
            {
                // Any system other than SIMetric gets the US set, matching the choice of default
                // units above.
                return context.UnitSystem == UnitSystem.SIMetric ? MetricBoundaries : UsBoundaries;
            }

            // not equal means we will need to convert
            WallUnitsConverter unitConversionHelper = new WallUnitsConverter(defaultUnits, context.Units);

            // A new tree is built here instead of reusing MetricBoundaries or UsBoundaries,
            // because the conversion below works on the object passed to it. Converting a cached
            // instance would leave it in this context's units for every later caller, including
            // those taking the early return above.
            DesignSettings customParametersBoundaries = context.UnitSystem == UnitSystem.SIMetric ? GetMetricBoundaries() : GetUsBoundaries();

            // we change the boundaries to the units
            unitConversionHelper.ConvertUnits(customParametersBoundaries);

            // The instance handed to ConvertUnits is returned and its return value is not used.
            // The converted values therefore reach the caller only through changes ConvertUnits
            // makes to this object. Each call on this path allocates a whole new tree.
            return customParametersBoundaries;
        }

        /// <summary>
        /// Get boundaries depending on the unit system
        /// </summary>
        /// <param name="unitSystem">Unit system</param>
        /// <returns>boundaries depending on the system</returns>
        public static DesignSettings GetBoundariesFor(UnitSystem unitSystem)
        {
            // Unlike CreateBoundaries, this never returns the cached instances and never converts.
            // Each call builds a new tree in the system's default units, and every system other
            // than SIMetric gets the US limits.
            return unitSystem != UnitSystem.SIMetric ? GetUsBoundaries() : GetMetricBoundaries();
        }

        /// <summary>
        /// Gets the metric boundaries
        /// </summary>
        /// <returns>DesignSettings instance with new values</returns>
        private static DesignSettings GetMetricBoundaries()
        {
            // Every number here is a literal in the metric default units; the class constants are
            // not used, so changing a constant leaves these limits as they are. Most ranges pass
            // true, true and 2 after the bounds, the cracking coefficients pass 5 and MeshSize
            // passes 3. StiffenerLength, NonFirstSpacing and MeshSize pass false as the first
            // flag. MaxAllowedAspectRatio and MeshSize give null as the upper bound.
            DesignSettings metricBoundaries = new DesignSettings
            {
                PlateDesignCriteria = new PlateDesignLimits
                {
                    ReinforcementRatio = new ValueRange(0.01, 10, true, true, 2),

                    BackCourtainLocation = new ValueRange(0.01, 254000, true, true, 2),

                    FrontCourtainLocation = new ValueRange(0, 254000, true, true, 2),
                },

                Concrete = new ConcreteMaterialSet
                {
                    CompressiveStrength = new ValueRange(3.5, 138, true, true, 2),

                    DensityAndUnitWeight = new ValueRange(400, 8010, true, true, 2),

                    PoissonRatio = new ValueRange(0, 0.5, true, true, 2),

                    YoungModulus = new ValueRange(7, 6.9e+10, true, true, 2),
                },

                Reinforcement = new ReinforcementLimits
                {
                    YieldStrength = new ValueRange(170.0, 825.0, true, true, 2),
                    YoungModulus = new ValueRange(6895.0, 682580.0, true, true, 2)
                },

                PlateCrackingCoefficient = new PlateCrackingCoefficientSet
                {
                    ServiceInPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    ServiceOutOfPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    UltimateInPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    UltimateOutOfPlane = new ValueRange(0.01, 1.0, true, true, 5)
                },

                StiffenerCrackingCoefficient = new StiffenerCrackingCoefficientSet
                {
                    Area = new ValueRange(0.01, 1.0, true, true, 5),
                    InertiaY = new ValueRange(0.01, 1.0, true, true, 5),
                    InertiaZ = new ValueRange(0.01, 1.0, true, true, 5),
                    Torsion = new ValueRange(0.01, 1.0, true, true, 5),
                },

                Spring = new SpringLimits
                {
                    Dx = new ValueRange(0, 1.75e+08, true, true, 2),
                    Dy = new ValueRange(0, 1.75e+08, true, true, 2),
                    Dz = new ValueRange(0, 1.75e+08, true, true, 2),
                    Rx = new ValueRange(0, 1.36e+09, true, true, 2),
                    Ry = new ValueRange(0, 1.36e+09, true, true, 2),
                    Rz = new ValueRange(0, 1.36e+09, true, true, 2),
                },

                Loads = new LoadSet
                {
                    PointLoadForce = new ValueRange(-4.45e+09, 4.45e+09, true, true, 2),
                    PointLoadForceEccentricity = new ValueRange(-25400, 25400, true, true, 2),
                    PointLoadMoment = new ValueRange(-1.35e+09, 1.35e+09, true, true, 2),
                    LinearLoadForce = new ValueRange(-1.45e+10, 1.45e+10, true, true, 2),
                    LinearLoadForceEccentricity = new ValueRange(-25400, 25400, true, true, 2),
                    UniformAreaLoadForce = new ValueRange(-4.8e+07, 4.8e+07, true, true, 2)
                },

                Plates = new PlateLimits
                {
                    Thickness = new ValueRange(0.01, 25400, true, true, 2),
                    Position = new ValueRange(-3.05e+08, 3.05e+08, true, true, 2),
                    Dimension = new ValueRange(-6.1e+08, 6.1e+08, true, true, 2),
                    MinAbsoluteDimension = 1e-07,
                    SectionPolygonPointsNumber = new CountRange(3, 10000 + 1, true, true),
                },

                StiffenerDesignCriteria = new StiffenerDesignLimits
                {
                    CoverLeftRight = new ValueRange(0, 254000, true, true, 2),
                    CoverFrontBack = new ValueRange(0, 254000, true, true, 2),
                    ReinforcementRatio = new ValueRange(0.01, 10, true, true, 2),
                },

                Stiffeners = new StiffenerLimits
                {
                    DimensionD = new ValueRange(25, 254000, true, true, 2),
                    DimensionB = new ValueRange(25, 254000, true, true, 2),
                    FlangeWidthLeft = new ValueRange(0, 254000, true, true, 2),
                    FlangeWidthRight = new ValueRange(0, 254000, true, true, 2),
                    FlangeThicknessLeft = new ValueRange(0, 254000, true, true, 2),
                    FlangeThicknessRight = new ValueRange(0, 254000, true, true, 2),
                    StiffenerLength = new ValueRange(0, 6.1e+08, false, true, 2),
                },

                LoadCombinationsBoundaries = new LoadCombinationLimits
                {
                    LoadCoffiecient = new ValueRange(-10, 10, true, true, 2)
                },

                Grid = new GridDefinition
                {
                    Location = new ValueRange(-3.05e+08, 3.05e+08, true, true, 2),
                    NonFirstSpacing = new ValueRange(0.001, 6.1e+08, false, true, 2),
                    FirstSpacing = new ValueRange(-3.05e+08, 3.05e+08, true, true, 2),
                    MaxLabelLength = 20,
                },

                GridSettings = new GridOptions()
                {
                    EdgeExtensionHorizontal = new ValueRange(0, 305000, true, true, 2),

                    EdgeExtensionVertical = new ValueRange(0, 305000, true, true, 2),
                },

                SolverOptions = new SolverSettings
                {
                    UserDefinedAllowedDeflection = new ValueRange(0, 25400, true, true, 2),

                    MaxAllowedAspectRatio = new ValueRange(1, null, true, true, 2),

                    // the meshSize condition always to be number greater than zero.
                    MeshSize = new ValueRange(0.025, null, false, true, 3),
                }
            };

            // A separate tree is returned on each call, which lets CreateBoundaries convert it
            // without altering MetricBoundaries.
            return metricBoundaries;
        }

        /// <summary>
        /// Gets the closed boundaries for the us screen
        /// </summary>
        /// <returns>DesignSettings instance</returns>
        private static DesignSettings GetUsBoundaries()
        {
            // Spring, load, position, dimension, stiffener length and grid limits come from the
            // class constants here. Changing a constant therefore moves these limits and the
            // results of GetLengthUpperBound and GetLengthLowerBound together. The cracking
            // coefficients, PoissonRatio, both ReinforcementRatio ranges, LoadCoffiecient,
            // MaxAllowedAspectRatio, MinAbsoluteDimension, SectionPolygonPointsNumber and
            // MaxLabelLength are identical to the metric set. MeshSize differs: its lower bound is
            // Math.Round(1/12, 2), where 0.0833... rounds to 0.08, and its first flag is true
            // where the metric one is false.
            DesignSettings usBoundaries = new DesignSettings
            {
                PlateDesignCriteria = new PlateDesignLimits
                {
                    ReinforcementRatio = new ValueRange(0.01, 10, true, true, 2),

                    BackCourtainLocation = new ValueRange(1 / 100D, 10000, true, true, 2),

                    FrontCourtainLocation = new ValueRange(0, 10000, true, true, 2),
                },

                Concrete = new ConcreteMaterialSet
                {
                    CompressiveStrength = new ValueRange(0.5, 20, true, true, 2),

                    DensityAndUnitWeight = new ValueRange(25, 500, true, true, 2),

                    PoissonRatio = new ValueRange(0, 0.5, true, true, 2),

                    YoungModulus = new ValueRange(1, 1e+10, true, true, 2),
                },

                Reinforcement = new ReinforcementLimits
                {
                    YieldStrength = new ValueRange(25, 120, true, true, 2),
                    YoungModulus = new ValueRange(1000, 99000, true, true, 2)
                },

                PlateCrackingCoefficient = new PlateCrackingCoefficientSet
                {
                    ServiceInPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    ServiceOutOfPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    UltimateInPlane = new ValueRange(0.01, 1.0, true, true, 5),
                    UltimateOutOfPlane = new ValueRange(0.01, 1.0, true, true, 5)
                },

                StiffenerCrackingCoefficient = new StiffenerCrackingCoefficientSet
                {
                    Area = new ValueRange(0.01, 1.0, true, true, 5),
                    InertiaY = new ValueRange(0.01, 1.0, true, true, 5),
                    InertiaZ = new ValueRange(0.01, 1.0, true, true, 5),
                    Torsion = new ValueRange(0.01, 1.0, true, true, 5),
                },

                Spring = new SpringLimits
                {
                    Dx = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                    Dy = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                    Dz = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                    Rx = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                    Ry = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                    Rz = new ValueRange(0, MaximumSpringStiffness, true, true, 2),
                },

                Loads = new LoadSet
                {
                    PointLoadForce = new ValueRange(-MaximumLoad, MaximumLoad, true, true, 2),
                    PointLoadForceEccentricity = new ValueRange(-1000, 1000, true, true, 2),
                    PointLoadMoment = new ValueRange(-MaximumLoad, MaximumLoad, true, true, 2),
                    LinearLoadForce = new ValueRange(-MaximumLoad, MaximumLoad, true, true, 2),
                    LinearLoadForceEccentricity = new ValueRange(-1000, 1000, true, true, 2),
                    UniformAreaLoadForce = new ValueRange(-MaximumLoad, MaximumLoad, true, true, 2)
                },

                Plates = new PlateLimits
                {
                    Thickness = new ValueRange(0.01, 1000, true, true, 2),
                    Position = new ValueRange(-MaximumPosition, MaximumPosition, true, true, 2),
                    Dimension = new ValueRange(-MaximumDimension, MaximumDimension, true, true, 2),
                    MinAbsoluteDimension = 1e-07,
                    SectionPolygonPointsNumber = new CountRange(3, 10000 + 1, true, true),
                },

                StiffenerDesignCriteria = new StiffenerDesignLimits
                {
                    CoverLeftRight = new ValueRange(0, 10000, true, true, 2),
                    CoverFrontBack = new ValueRange(0, 10000, true, true, 2),
                    ReinforcementRatio = new ValueRange(0.01, 10, true, true, 2),
                },

                Stiffeners = new StiffenerLimits
                {
                    DimensionD = new ValueRange(1, 10000, true, true, 2),
                    DimensionB = new ValueRange(1, 10000, true, true, 2),
                    FlangeWidthLeft = new ValueRange(0, 10000, true, true, 2),
                    FlangeWidthRight = new ValueRange(0, 10000, true, true, 2),
                    FlangeThicknessLeft = new ValueRange(0, 10000, true, true, 2),
                    FlangeThicknessRight = new ValueRange(0, 10000, true, true, 2),
                    StiffenerLength = new ValueRange(0, MaximumDimension, false, true, 2),
                },

                LoadCombinationsBoundaries = new LoadCombinationLimits
                {
                    LoadCoffiecient = new ValueRange(-10, 10, true, true, 2)
                },

                Grid = new GridDefinition()
                {
                    Location = new ValueRange(-MaximumPosition, MaximumPosition, true, true, 2),
                    NonFirstSpacing = new ValueRange(0.001, MaximumDimension, false, true, 2),
                    FirstSpacing = new ValueRange(-MaximumPosition, MaximumPosition, true, true, 2),
                    MaxLabelLength = 20,
                },

                GridSettings = new GridOptions
                {
                    EdgeExtensionHorizontal = new ValueRange(0, 1e+06, true, true, 2),
                    EdgeExtensionVertical = new ValueRange(0, 1e+06, true, true, 2),
                },

                SolverOptions = new SolverSettings
                {
                    UserDefinedAllowedDeflection = new ValueRange(0, 1000, true, true, 2),

                    MaxAllowedAspectRatio = new ValueRange(1, null, true, true, 2),

                    // the meshSize condition always to be number greater than zero.
                    MeshSize = new ValueRange(Math.Round(1 / 12D, 2), null, true, true, 3),
                }
            };

            // As with the metric builder, each call yields its own tree, which CreateBoundaries
            // may convert without affecting UsBoundaries.
            return usBoundaries;
        }
    }

    /// <summary>
    /// Both builders give each of these four ranges the bounds 0.01 to 1.0 with 5 as the last
    /// argument, so this set is the same in either unit system.
    /// </summary>
    public sealed class PlateCrackingCoefficientSet
    {
        public ValueRange ServiceInPlane { get; set; }

        public ValueRange ServiceOutOfPlane { get; set; }

        public ValueRange UltimateInPlane { get; set; }

        public ValueRange UltimateOutOfPlane { get; set; }
    }

    /// <summary>
    /// ReinforcementRatio is 0.01 to 10 in both systems. The location ranges differ by system in
    /// their upper bound, and the back location starts at 0.01 while the front one starts at 0.
    /// </summary>
    public sealed class PlateDesignLimits
    {
        public ValueRange ReinforcementRatio { get; set; }

        public ValueRange BackCourtainLocation { get; set; }

        public ValueRange FrontCourtainLocation { get; set; }
    }

    /// <summary>
    /// MinAbsoluteDimension is a single double rather than a range and is 1e-07 in both builders.
    /// SectionPolygonPointsNumber is a CountRange from 3 to 10000 + 1, that is 10001. Position and
    /// Dimension are symmetric around zero.
    /// </summary>
    public sealed class PlateLimits
    {
        public ValueRange Thickness { get; set; }

        public ValueRange Dimension { get; set; }

        public ValueRange Position { get; set; }

        public double MinAbsoluteDimension { get; set; }

        public CountRange SectionPolygonPointsNumber { get; set; }
    }

    /// <summary>
    /// Both ranges are specific to the unit system; for example, yield strength is 170 to 825 in
    /// the metric set and 25 to 120 in the US set.
    /// </summary>
    public sealed class ReinforcementLimits
    {
        public ValueRange YieldStrength { get; set; }

        public ValueRange YoungModulus { get; set; }
    }

    /// <summary>
    /// Filled like PlateCrackingCoefficientSet: all four entries get 0.01 to 1.0 with last argument
    /// 5, in both builders.
    /// </summary>
    public sealed class StiffenerCrackingCoefficientSet
    {
        public ValueRange Area { get; set; }

        public ValueRange InertiaY { get; set; }

        public ValueRange InertiaZ { get; set; }

        public ValueRange Torsion { get; set; }
    }

    /// <summary>
    /// All six entries have a lower bound of 0. The metric set gives the D and R groups different
    /// literal maxima, while the US set gives all six MaximumSpringStiffness.
    /// </summary>
    public sealed class SpringLimits
    {
        public ValueRange Dx { get; set; }

        public ValueRange Dy { get; set; }

        public ValueRange Dz { get; set; }

        public ValueRange Rx { get; set; }

        public ValueRange Ry { get; set; }

        public ValueRange Rz { get; set; }
    }

    /// <summary>
    /// Both cover ranges start at 0 and have system-specific upper bounds (254000 metric, 10000
    /// US). ReinforcementRatio repeats the plate design range of 0.01 to 10.
    /// </summary>
    public sealed class StiffenerDesignLimits
    {
        public ValueRange CoverLeftRight { get; set; }

        public ValueRange CoverFrontBack { get; set; }

        public ValueRange ReinforcementRatio { get; set; }
    }

    /// <summary>
    /// StiffenerLength is the only range here built with false as the first flag, in both builders.
    /// DimensionD and DimensionB start at 25 in the metric set and 1 in the US set, while the four
    /// flange ranges start at 0.
    /// </summary>
    public sealed class StiffenerLimits
    {
        public ValueRange DimensionD { get; set; }

        public ValueRange DimensionB { get; set; }

        public ValueRange FlangeWidthLeft { get; set; }

        public ValueRange FlangeWidthRight { get; set; }

        public ValueRange FlangeThicknessLeft { get; set; }

        public ValueRange FlangeThicknessRight { get; set; }

        public ValueRange StiffenerLength { get; set; }
    }
}
