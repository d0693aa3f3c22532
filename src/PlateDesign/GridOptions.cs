/*
 * Holds grid edge-extension ranges, grid-definition limits and solver limits. It also maps string
 * setting keys to the ValueRange each one governs, and rescales those ranges between two unit
 * systems. SettingsKeys.ResolveParameter reads one range out of a DesignSettings tree by key.
 * WallUnitsConverter.ConvertUnits(DesignSettings) walks that tree group by group and rewrites each
 * range's Min and Max in place through ConvertRange. Because the conversion mutates the ValueRange
 * objects, converting the same settings twice scales their bounds twice.
 */
namespace PlateDesign
{
    using System;
    using ValidationMetadata;

    /// <summary>
    /// Entity which represents grid settings
    /// </summary>
    public sealed class GridOptions
    {
        /// <summary>
        /// Gets or sets edge extension for top and lower edges 
        /// </summary>
        public ValueRange EdgeExtensionVertical { get; set; }

        /// <summary>
        /// Gets or sets edge extension for left and right edges
        /// </summary>
        public ValueRange EdgeExtensionHorizontal { get; set; }
    }

    /// <summary>
    /// Lookup of dotted string keys, each naming a settings group and a value within it, used by
    /// ResolveParameter to fetch the matching ValueRange from DesignSettings.
    /// </summary>
    internal static class SettingsKeys
    {
        public const string ConcreteCompressiveStrengthKey = "Concrete.CompressiveStrength";
        public const string ConcreteUnitWeightKey = "Concrete.UnitWeight";
        public const string ConcreteYoungsModulusKey = "Concrete.YoungsModulus";
        public const string ConcretePoissonsRatioKey = "Concrete.PoissonsRatio";
        public const string ReinforcementYieldStrengthKey = "Reinforcement.YieldStrength";
        public const string ReinforcementYoungModulusKey = "Reinforcement.YoungModulus";
        public const string PlateDesignReinforcementRatioKey = "PlateDesignCriteria.ReinforcementRatio";
        public const string PlateDesignBackCurtainLocationKey = "PlateDesignCriteria.BackCurtainLocation";
        public const string PlateDesignFrontCurtainLocationKey = "PlateDesignCriteria.FrontCurtainLocation";
        public const string PlateServiceInPlaneCoefficientKey = "PlateCrackingCoefficients.ServiceInPlane";
        public const string PlateServiceOutOfPlaneCoefficientKey = "PlateCrackingCoefficients.ServiceOutOfPlane";
        public const string PlateUltimateInPlaneCoefficientKey = "PlateCrackingCoefficients.UltimateInPlane";
        public const string PlateUltimateOutOfPlaneCoefficientKey = "PlateCrackingCoefficients.UltimateOutOfPlane";
        public const string PlateThicknessKey = "Plate.Thickness";
        public const string GridEdgeExtensionVerticalKey = "GridSettings.EdgeExtensionVertical";
        public const string GridEdgeExtensionHorizontalKey = "GridSettings.EdgeExtensionHorizontal";
        public const string StiffenerCrackingAreaKey = "StiffenerCrackingCoefficient.Area";
        public const string StiffenerCrackingInertiaYKey = "StiffenerCrackingCoefficient.InertiaY";
        public const string StiffenerCrackingInertiaZKey = "StiffenerCrackingCoefficient.InertiaZ";
        public const string StiffenerCrackingTorsionKey = "StiffenerCrackingCoefficient.Torsion";
        /// <summary>
        /// These keys and the two ratio keys below keep lower-case second segments. The switch in
        /// ResolveParameter compares strings exactly, so callers must use the same casing.
        /// </summary>
        public const string StiffenerDesignLeftRightLKey = "StiffenerDesignCriteria.leftRightL";
        public const string StiffenerDesignFrontBackLKey = "StiffenerDesignCriteria.frontBackL";
        public const string StiffenerDesignLeftRightTKey = "StiffenerDesignCriteria.leftRightT";
        public const string StiffenerDesignFrontBackTKey = "StiffenerDesignCriteria.frontBackT";
        public const string StiffenerDesignMinRatioKey = "StiffenerDesignCriteria.minRatio";
        public const string StiffenerDesignMaxRatioKey = "StiffenerDesignCriteria.maxRatio";
        public const string StiffenerWidthKey = "Stiffener.Width";
        public const string StiffenerDepthKey = "Stiffener.Depth";
        public const string StiffenerFlangeWidthLeftKey = "Stiffener.FlangeWL";
        public const string StiffenerFlangeThicknessLeftKey = "Stiffener.FlangeTL";
        public const string StiffenerFlangeWidthRightKey = "Stiffener.FlangeWR";
        public const string StiffenerFlangeThicknessRightKey = "Stiffener.FlangeTR";
        /// <summary>
        /// The four load keys carry no group prefix, unlike the keys above.
        /// </summary>
        public const string PointLoadForceKey = "PointLoadForce";
        public const string PointLoadMomentKey = "PointLoadMoment";
        public const string UniformLineLoadKey = "UniformLineLoad";
        public const string UniformAreaLoadKey = "UniformAreaLoad";

        /// <summary>
        /// Returns the range object held in settings for a key, or null when the key matches no
        /// case. settings and the group the key reaches into must be non-null, or the property read
        /// throws.
        /// </summary>
        public static ValueRange ResolveParameter(string key, DesignSettings settings)
        {
            switch (key)
            {
                case ConcreteYoungsModulusKey: return settings.Concrete.YoungModulus;
                case ConcreteCompressiveStrengthKey: return settings.Concrete.CompressiveStrength;
                case ConcreteUnitWeightKey: return settings.Concrete.DensityAndUnitWeight;
                case ConcretePoissonsRatioKey: return settings.Concrete.PoissonRatio;

                case ReinforcementYoungModulusKey: return settings.Reinforcement.YoungModulus;
                case ReinforcementYieldStrengthKey: return settings.Reinforcement.YieldStrength;

                case PlateUltimateInPlaneCoefficientKey: return settings.PlateCrackingCoefficient.UltimateInPlane;
                case PlateUltimateOutOfPlaneCoefficientKey: return settings.PlateCrackingCoefficient.UltimateOutOfPlane;
                case PlateServiceInPlaneCoefficientKey: return settings.PlateCrackingCoefficient.ServiceInPlane;
                case PlateServiceOutOfPlaneCoefficientKey: return settings.PlateCrackingCoefficient.ServiceOutOfPlane;

                case StiffenerCrackingAreaKey: return settings.StiffenerCrackingCoefficient.Area;
                case StiffenerCrackingInertiaYKey: return settings.StiffenerCrackingCoefficient.InertiaY;
                case StiffenerCrackingInertiaZKey: return settings.StiffenerCrackingCoefficient.InertiaZ;
                case StiffenerCrackingTorsionKey: return settings.StiffenerCrackingCoefficient.Torsion;

                case PlateDesignBackCurtainLocationKey: return settings.PlateDesignCriteria.BackCourtainLocation;
                case PlateDesignReinforcementRatioKey: return settings.PlateDesignCriteria.ReinforcementRatio;
                case PlateDesignFrontCurtainLocationKey: return settings.PlateDesignCriteria.FrontCourtainLocation;

                case PlateThicknessKey: return settings.Plates.Thickness;

                case GridEdgeExtensionVerticalKey: return settings.GridSettings.EdgeExtensionVertical;
                case GridEdgeExtensionHorizontalKey: return settings.GridSettings.EdgeExtensionHorizontal;

                case StiffenerWidthKey: return settings.Stiffeners.DimensionB;
                case StiffenerDepthKey: return settings.Stiffeners.DimensionD;
                case StiffenerFlangeWidthLeftKey: return settings.Stiffeners.FlangeWidthLeft;
                case StiffenerFlangeThicknessLeftKey: return settings.Stiffeners.FlangeThicknessLeft;
                case StiffenerFlangeWidthRightKey: return settings.Stiffeners.FlangeWidthRight;
                case StiffenerFlangeThicknessRightKey: return settings.Stiffeners.FlangeThicknessRight;

                // The L and T variants fall through to one return, so resolving either key gives
                // the same CoverFrontBack object, and a change made through one is seen through
                // the other.
                case StiffenerDesignFrontBackLKey:
                case StiffenerDesignFrontBackTKey: return settings.StiffenerDesignCriteria.CoverFrontBack;
                case StiffenerDesignLeftRightLKey:
                case StiffenerDesignLeftRightTKey: return settings.StiffenerDesignCriteria.CoverLeftRight;
                // The min and max ratio keys both resolve to the same ReinforcementRatio range
                // object rather than to separate values.
                case StiffenerDesignMinRatioKey:
                case StiffenerDesignMaxRatioKey: return settings.StiffenerDesignCriteria.ReinforcementRatio;

                case PointLoadForceKey: return settings.Loads.PointLoadForce;
                case PointLoadMomentKey: return settings.Loads.PointLoadMoment;
                case UniformLineLoadKey: return settings.Loads.LinearLoadForce;
                case UniformAreaLoadKey: return settings.Loads.UniformAreaLoadForce;
            }

            // Reached for any unknown key and for a null key, since a null string matches none of
            // the constant cases.
            return null;
        }
    }

    /// <summary>
    /// Entity which represents grid definition limits.
    /// </summary>
    public sealed class GridDefinition
    {
        /// <summary>
        /// Gets or sets the location range
        /// </summary>
        public ValueRange Location { get; set; }

        /// <summary>
        /// Gets or sets the first spacing range
        /// </summary>
        public ValueRange FirstSpacing { get; set; }

        /// <summary>
        /// Gets or sets the non-first spacing range
        /// </summary>
        public ValueRange NonFirstSpacing { get; set; }

        /// <summary>
        /// Gets or sets the maximum label length
        /// </summary>
        public int MaxLabelLength { get; set; }
    }

    /// <summary>
    /// Entity which represents solver settings
    /// </summary>
    public sealed class SolverSettings
    {
        /// <summary>
        /// Gets or sets the user defined mesh size. Units are length
        /// </summary>
        public ValueRange MeshSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowed deflection.
        /// </summary>
        public ValueRange UserDefinedAllowedDeflection { get; set; }

        /// <summary>
        /// Gets or sets the aspect ratio which is used for default plate mesh settings
        /// </summary>
        public ValueRange MaxAllowedAspectRatio { get; set; }
    }

    /// <summary>
    /// Rescales the ValueRange limits of each settings group between the two unit systems given to
    /// the base class. For each property it picks the base conversion that fits its kind of value,
    /// such as section dimension, structure dimension, strength or force.
    /// </summary>
    internal sealed class WallUnitsConverter : MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter
    {
        /// <summary>
        /// Both unit systems go to the base UnitsConverter, which supplies the Convert* functions
        /// and the Target used below.
        /// </summary>
        public WallUnitsConverter(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits sourceUnits, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits targetUnits)
        : base(sourceUnits, targetUnits)
        {
        }

        /// <summary>
        /// Only the two curtain locations are converted; the reinforcement ratio keeps its value.
        /// </summary>
        public void ConvertUnits(PlateDesignLimits limits)
        {
            ConvertRange(limits.BackCourtainLocation, ConvertSectionDimension);
            ConvertRange(limits.FrontCourtainLocation, ConvertSectionDimension);
        }

        /// <summary>
        /// The Poisson ratio is left untouched, while the other three values each get their own
        /// conversion.
        /// </summary>
        public void ConvertUnits(ConcreteMaterialSet limits)
        {
            ConvertRange(limits.YoungModulus, ConvertYoungModulus);
            ConvertRange(limits.CompressiveStrength, ConvertStrength);
            ConvertRange(limits.DensityAndUnitWeight, ConvertWeightVolume);
        }

        public void ConvertUnits(ReinforcementLimits limits)
        {
            ConvertRange(limits.YoungModulus, ConvertYoungModulus);
            ConvertRange(limits.YieldStrength, ConvertStrength);
        }

        /// <summary>
        /// Empty body, so plate cracking coefficients keep their values through
        /// ConvertUnits(DesignSettings).
        /// </summary>
        public void ConvertUnits(PlateCrackingCoefficientSet limits)
        {
        }

        /// <summary>
        /// Empty body, so stiffener cracking coefficients also pass through unchanged.
        /// </summary>
        public void ConvertUnits(StiffenerCrackingCoefficientSet limits)
        {
        }

        /// <summary>
        /// Translational stiffnesses Dx, Dy and Dz and rotational ones Rx, Ry and Rz use different
        /// conversions, because their units differ.
        /// </summary>
        public void ConvertUnits(SpringLimits limits)
        {
            ConvertRange(limits.Dx, ConvertSpringTranslation);
            ConvertRange(limits.Dy, ConvertSpringTranslation);
            ConvertRange(limits.Dz, ConvertSpringTranslation);

            ConvertRange(limits.Rx, ConvertRotationalStiffness);
            ConvertRange(limits.Ry, ConvertRotationalStiffness);
            ConvertRange(limits.Rz, ConvertRotationalStiffness);
        }

        /// <summary>
        /// Each load magnitude uses the conversion for its own unit, while both eccentricities go
        /// through the section-dimension conversion.
        /// </summary>
        public void ConvertUnits(LoadSet limits)
        {
            ConvertRange(limits.PointLoadForce, ConvertForce);
            ConvertRange(limits.PointLoadForceEccentricity, ConvertSectionDimension);
            ConvertRange(limits.PointLoadMoment, ConvertMoment);

            ConvertRange(limits.LinearLoadForce, ConvertForcePerLength);
            ConvertRange(limits.LinearLoadForceEccentricity, ConvertSectionDimension);

            ConvertRange(limits.UniformAreaLoadForce, ConvertForcePerArea);
        }

        /// <summary>
        /// MaxAllowedAspectRatio is not converted here.
        /// </summary>
        public void ConvertUnits(SolverSettings limits)
        {
            // Passing precision overrides the doubled range precision, so the mesh size rounds to
            // the target's structure-dimension precision.
            ConvertRange(limits.MeshSize, ConvertStructureDimension, precision: Target.DimensionStructurePrecision);
            ConvertRange(limits.UserDefinedAllowedDeflection, ConvertTranslation);
        }

        public void ConvertUnits(PlateLimits limits)
        {
            ConvertRange(limits.Thickness, ConvertSectionDimension);
            // Position and dimension use the structure-scale conversion, unlike the section-scale
            // thickness.
            ConvertRange(limits.Position, ConvertStructureDimension);
            ConvertRange(limits.Dimension, ConvertStructureDimension);
        }

        public void ConvertUnits(StiffenerLimits limits)
        {
            ConvertRange(limits.DimensionB, ConvertSectionDimension);
            ConvertRange(limits.DimensionD, ConvertSectionDimension);
            ConvertRange(limits.FlangeWidthLeft, ConvertSectionDimension);
            ConvertRange(limits.FlangeWidthRight, ConvertSectionDimension);
            ConvertRange(limits.FlangeThicknessLeft, ConvertSectionDimension);
            ConvertRange(limits.FlangeThicknessRight, ConvertSectionDimension);
            // Stiffener length is the one structure-scale value here; the cross-section sizes
            // above use the section conversion.
            ConvertRange(limits.StiffenerLength, ConvertStructureDimension);
        }

        public void ConvertUnits(StiffenerDesignLimits limits)
        {
            ConvertRange(limits.CoverLeftRight, ConvertSectionDimension);
            ConvertRange(limits.CoverFrontBack, ConvertSectionDimension);
        }

        /// <summary>
        /// Converts every group of the settings in place, with each overload chosen by the static
        /// type of the property passed. Groups whose overload converts ranges must be non-null.
        /// Calling this again on the same settings converts the values a second time.
        /// </summary>
        public void ConvertUnits(DesignSettings settings)
        {
            ConvertUnits(settings.PlateDesignCriteria);
            ConvertUnits(settings.Concrete);
            ConvertUnits(settings.Reinforcement);

            ConvertUnits(settings.PlateCrackingCoefficient);
            ConvertUnits(settings.StiffenerCrackingCoefficient);
            ConvertUnits(settings.Spring);
            ConvertUnits(settings.Loads);

            ConvertUnits(settings.Plates);
            ConvertUnits(settings.Stiffeners);
            ConvertUnits(settings.StiffenerDesignCriteria);

            ConvertUnits(settings.SolverOptions);
            ConvertUnits(settings.Grid);
            // GridSettings goes to the private GridOptions overload, the only overload here that
            // is not public.
            ConvertUnits(settings.GridSettings);
        }

        private void ConvertUnits(GridOptions limits)
        {
            ConvertRange(limits.EdgeExtensionHorizontal, ConvertStructureDimension);
            ConvertRange(limits.EdgeExtensionVertical, ConvertStructureDimension);
        }

        public void ConvertUnits(GridDefinition limits)
        {
            // The spacings and location all use the structure-dimension conversion. MaxLabelLength
            // is an int and is left as is.
            ConvertRange(limits.FirstSpacing, ConvertStructureDimension);
            ConvertRange(limits.NonFirstSpacing, ConvertStructureDimension);
            ConvertRange(limits.Location, ConvertStructureDimension);
        }

        /// <summary>
        /// Rewrites Min and Max of range in place with convert and rounds each result. A null
        /// convertMin or convertMax means that bound is converted, and a bound without a value is
        /// skipped. range must be non-null, because its Precision or Min is read first.
        /// </summary>
        private void ConvertRange(ValueRange range, Func<double, double> convert, bool? convertMin = null, bool? convertMax = null, int? precision = null)
        {
            // Without an explicit precision the result keeps twice the range's decimals; for
            // example, Precision 3 rounds to 6 digits. Math.Round accepts 0 to 15 digits, so this
            // path needs Precision between 0 and 7.
            var digits = precision ?? (range.Precision * 2);

            if ((convertMin ?? true) && range.Min.HasValue)
            {
                // Min uses round-half-to-even: at 0 digits, 2.5 becomes 2 and 3.5 becomes 4.
                range.Min = Math.Round(convert(range.Min.Value), digits, MidpointRounding.ToEven);
            }

            if ((convertMax ?? true) && range.Max.HasValue)
            {
                // Max rounds midpoints away from zero, so 2.5 at 0 digits becomes 3 here while the
                // same value as Min would become 2. The two bounds of one range can therefore
                // round in different directions.
                range.Max = Math.Round(convert(range.Max.Value), digits, MidpointRounding.AwayFromZero);
            }
        }
    }
}
