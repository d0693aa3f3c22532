/*
 * Builds, for one unit system, a fixed set of offered units and a precision value for each of
 * nineteen quantity categories: dimensions, material properties, spring stiffness, forces,
 * displacements and reinforcement. The constructor fills every readonly field once, choosing
 * between US customary and metric lists, and the get-only properties hand those values out
 * unchanged. CopyPrecisionsTo pushes only the nineteen precisions onto an IWallUnits object;
 * neither the unit lists nor the unit system go with them. Since nothing reassigns a field after
 * construction, one preset can be read any number of times and copied onto any number of targets.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;


namespace Conversions
{
    /// <summary>
    /// No member writes a field outside the constructor, so every property returns the same value
    /// for the whole life of an instance.
    /// </summary>
    internal sealed class UnitPreset
    {
        /// <summary>
        /// Only read back through the UnitSystem property; the list choices in the constructor test
        /// the parameter, not this field.
        /// </summary>
        readonly UnitSystem unitSystem;
        /// <summary>
        /// Fields come in pairs per category, a unit list followed by its precision, in the same
        /// order as the properties and as the assignments in CopyPrecisionsTo.
        /// </summary>
        readonly IReadOnlyList<LengthUnit> dimensionStructure;
        readonly int dimensionStructurePrecision;
        readonly IReadOnlyList<LengthUnit> dimensionSection;
        readonly int dimensionSectionPrecision;
        readonly IReadOnlyList<AngleUnit> dimensionAngle;
        readonly int dimensionAnglePrecision;
        readonly IReadOnlyList<DensityAndUnitWeightUnit> materialWeightVolume;
        readonly int materialWeightVolumePrecision;
        readonly IReadOnlyList<ForcePerAreaUnit> materialYoungModulus;
        readonly int materialYoungModulusPrecision;
        readonly IReadOnlyList<ForcePerAreaUnit> materialStrength;
        readonly int materialStrengthPrecision;
        readonly IReadOnlyList<DimensionlessUnit> materialStrain;
        readonly int materialStrainPrecision;
        readonly IReadOnlyList<ForcePerAreaUnit> materialStress;
        readonly int materialStressPrecision;
        readonly IReadOnlyList<ForcePerLengthUnit> springLinearStiffness;
        readonly int springLinearStiffnessPrecision;
        readonly IReadOnlyList<MomentPerAngleUnit> springRotationalStiffness;
        readonly int springRotationalStiffnessPrecision;
        readonly IReadOnlyList<ForceUnit> forcesForce;
        readonly int forcesForcePrecision;
        readonly IReadOnlyList<ForcePerLengthUnit> forcesForcePerLength;
        readonly int forcesForcePerLengthPrecision;
        readonly IReadOnlyList<ForcePerAreaUnit> forcesForcePerArea;
        readonly int forcesForcePerAreaPrecision;
        readonly IReadOnlyList<MomentUnit> forcesMoment;
        readonly int forcesMomentPrecision;
        readonly IReadOnlyList<MomentPerLengthUnit> forcesMomentPerLength;
        readonly int forcesMomentPerLengthPrecision;
        readonly IReadOnlyList<AngleUnit> displacementRotation;
        readonly int displacementRotationPrecision;
        readonly IReadOnlyList<LengthUnit> displacementTranslation;
        readonly int displacementTranslationPrecision;
        readonly IReadOnlyList<AreaUnit> reinforcementArea;
        readonly int reinforcementAreaPrecision;
        readonly IReadOnlyList<AreaPerLengthUnit> reinforcementAreaPerLength;
        readonly int reinforcementAreaPerLengthPrecision;

        /// <summary>
        /// Each list is picked by comparing only against UnitSystem.USCustomary, so any other
        /// UnitSystem value gets the metric lists. The precisions do not depend on the system.
        /// </summary>
        public UnitPreset(UnitSystem system)
        {
            unitSystem = system;
            // Example: USCustomary yields four entries, Yard, Foot, Inch, FootInch, while any
            // other system yields two, Meter and Centimeter; each call creates new arrays, so two
            // presets never share a list object.
            dimensionStructure = system == UnitSystem.USCustomary ? new[] { LengthUnit.Yard, LengthUnit.Foot, LengthUnit.Inch, LengthUnit.FootInch } : new[] { LengthUnit.Meter, LengthUnit.Centimeter };
            dimensionStructurePrecision = 4;
            dimensionSection = system == UnitSystem.USCustomary ? new[] { LengthUnit.Foot, LengthUnit.Inch, LengthUnit.FootInch } : new[] { LengthUnit.Centimeter, LengthUnit.Millimeter };
            dimensionSectionPrecision = 4;
            // A one-element array left at AngleUnit's default value for every system, unlike the
            // other lists, which name their members explicitly.
            dimensionAngle = new AngleUnit[1];
            dimensionAnglePrecision = 4;
            // The metric branch is likewise a single element at the enum's default value, while
            // the US branch names PoundForcePerCubicFoot.
            materialWeightVolume = system == UnitSystem.USCustomary ? new[] { DensityAndUnitWeightUnit.PoundForcePerCubicFoot } : new DensityAndUnitWeightUnit[1];
            materialWeightVolumePrecision = 4;
            // Young's modulus and strength share the same US triple, but the metric lists differ:
            // GigaPascal and MegaPascal here, MegaPascal and Kilopascal for strength and stress.
            materialYoungModulus = system == UnitSystem.USCustomary ? new[] { ForcePerAreaUnit.KiloPoundForcePerSquareInch, ForcePerAreaUnit.PoundForcePerSquareInch, ForcePerAreaUnit.KiloPoundForcePerSquareFoot } : new[] { ForcePerAreaUnit.GigaPascal, ForcePerAreaUnit.MegaPascal };
            materialYoungModulusPrecision = 4;
            materialStrength = system == UnitSystem.USCustomary ? new[] { ForcePerAreaUnit.KiloPoundForcePerSquareInch, ForcePerAreaUnit.PoundForcePerSquareInch, ForcePerAreaUnit.KiloPoundForcePerSquareFoot } : new[] { ForcePerAreaUnit.MegaPascal, ForcePerAreaUnit.Kilopascal };
            materialStrengthPrecision = 4;
            // The strain list is the same three dimensionless units whatever system is passed.
            materialStrain = new[] { DimensionlessUnit.ConstantValue, DimensionlessUnit.Percent, DimensionlessUnit.PerMille };
            materialStrainPrecision = 4;
            // Stress holds the same entries as strength in both branches, but as its own array, so
            // the two can be edited separately here.
            materialStress = system == UnitSystem.USCustomary ? new[] { ForcePerAreaUnit.KiloPoundForcePerSquareInch, ForcePerAreaUnit.PoundForcePerSquareInch, ForcePerAreaUnit.KiloPoundForcePerSquareFoot } : new[] { ForcePerAreaUnit.MegaPascal, ForcePerAreaUnit.Kilopascal };
            materialStressPrecision = 4;
            // Four US entries against three metric ones; the metric list is the only one here
            // offering a per-millimeter unit.
            springLinearStiffness = system == UnitSystem.USCustomary ? new[] { ForcePerLengthUnit.KiloPoundForcePerFoot, ForcePerLengthUnit.PoundForcePerFoot, ForcePerLengthUnit.KiloPoundForcePerInch, ForcePerLengthUnit.PoundForcePerInch } : new[] { ForcePerLengthUnit.MegaNewtonPerMeter, ForcePerLengthUnit.KiloNewtonPerMeter, ForcePerLengthUnit.KiloNewtonPerMillimeter };
            springLinearStiffnessPrecision = 4;
            springRotationalStiffness = system == UnitSystem.USCustomary ? new[] { MomentPerAngleUnit.FootKiloPoundForcePerRadian, MomentPerAngleUnit.InchPoundForcePerRadian } : new[] { MomentPerAngleUnit.MegaNewtonMeterPerRadian, MomentPerAngleUnit.KiloNewtonMeterPerRadian };
            springRotationalStiffnessPrecision = 4;
            forcesForce = system == UnitSystem.USCustomary ? new[] { ForceUnit.KiloPoundForce, ForceUnit.PoundForce } : new[] { ForceUnit.KiloNewton, ForceUnit.Newton };
            forcesForcePrecision = 4;
            // Uses the same enum as the linear spring stiffness but a different subset: the US
            // list drops KiloPoundForcePerInch and the metric list swaps MegaNewtonPerMeter and
            // KiloNewtonPerMillimeter for NewtonPerMeter.
            forcesForcePerLength = system == UnitSystem.USCustomary ? new[] { ForcePerLengthUnit.KiloPoundForcePerFoot, ForcePerLengthUnit.PoundForcePerFoot, ForcePerLengthUnit.PoundForcePerInch } : new[] { ForcePerLengthUnit.KiloNewtonPerMeter, ForcePerLengthUnit.NewtonPerMeter };
            forcesForcePerLengthPrecision = 4;
            // Two US entries and three metric ones; the metric list offers both
            // KiloNewtonPerSquareMeter and Kilopascal as separate choices.
            forcesForcePerArea = system == UnitSystem.USCustomary ? new[] { ForcePerAreaUnit.KiloPoundForcePerSquareFoot, ForcePerAreaUnit.PoundForcePerSquareFoot } : new[] { ForcePerAreaUnit.KiloNewtonPerSquareMeter, ForcePerAreaUnit.Kilopascal, ForcePerAreaUnit.Pascal };
            forcesForcePerAreaPrecision = 4;
            // Four US and three metric moment units, the metric set again including a
            // millimeter-based unit.
            forcesMoment = system == UnitSystem.USCustomary ? new[] { MomentUnit.FootKiloPoundForce, MomentUnit.FootPoundForce, MomentUnit.InchKiloPoundForce, MomentUnit.InchPoundForce } : new[] { MomentUnit.KiloNewtonMeter, MomentUnit.NewtonMeter, MomentUnit.NewtonMillimeter };
            forcesMomentPrecision = 4;
            forcesMomentPerLength = system == UnitSystem.USCustomary ? new[] { MomentPerLengthUnit.FootKiloPoundForcePerFoot, MomentPerLengthUnit.InchPoundForcePerInch } : new[] { MomentPerLengthUnit.KiloNewtonMeterPerMeter, MomentPerLengthUnit.NewtonMeterPerMeter };
            forcesMomentPerLengthPrecision = 4;
            // Fixed to Radian for every system, so displacement rotation does not depend on the
            // constructor argument at all.
            displacementRotation = new[] { AngleUnit.Radian };
            // Together with the translation precision below, one of only two categories set to 7;
            // the other seventeen all use 4.
            displacementRotationPrecision = 7;
            // US translations offer Inch and Point; metric offers Centimeter and Millimeter, the
            // same pair as the metric section dimensions.
            displacementTranslation = system == UnitSystem.USCustomary ? new[] { LengthUnit.Inch, LengthUnit.Point } : new[] { LengthUnit.Centimeter, LengthUnit.Millimeter };
            displacementTranslationPrecision = 7;
            // The US branch gives a single area unit, the metric branch two.
            reinforcementArea = system == UnitSystem.USCustomary ? new[] { AreaUnit.InchSquared } : new[] { AreaUnit.CentimeterSquared, AreaUnit.MillimeterSquared };
            reinforcementAreaPrecision = 4;
            reinforcementAreaPerLength = system == UnitSystem.USCustomary ? new[] { AreaPerLengthUnit.InchSquaredPerFoot, AreaPerLengthUnit.InchSquaredPerInch } : new[] { AreaPerLengthUnit.CentimeterSquaredPerMeter, AreaPerLengthUnit.MillimeterSquaredPerMeter };
            reinforcementAreaPerLengthPrecision = 4;
        }

        /// <summary>
        /// Returns exactly the value given to the constructor, including systems other than
        /// USCustomary that were given the metric lists.
        /// </summary>
        public UnitSystem UnitSystem => unitSystem;

        /// <summary>
        /// Each list property returns the stored array itself on every call, with no copy made.
        /// </summary>
        public IReadOnlyList<LengthUnit> DimensionStructure => dimensionStructure;

        public int DimensionStructurePrecision => dimensionStructurePrecision;

        public IReadOnlyList<LengthUnit> DimensionSection => dimensionSection;

        public int DimensionSectionPrecision => dimensionSectionPrecision;

        public IReadOnlyList<AngleUnit> DimensionAngle => dimensionAngle;

        public int DimensionAnglePrecision => dimensionAnglePrecision;

        public IReadOnlyList<DensityAndUnitWeightUnit> MaterialWeightVolume => materialWeightVolume;

        public int MaterialWeightVolumePrecision => materialWeightVolumePrecision;

        public IReadOnlyList<ForcePerAreaUnit> MaterialYoungModulus => materialYoungModulus;

        public int MaterialYoungModulusPrecision => materialYoungModulusPrecision;

        public IReadOnlyList<ForcePerAreaUnit> MaterialStrength => materialStrength;

        public int MaterialStrengthPrecision => materialStrengthPrecision;

        public IReadOnlyList<DimensionlessUnit> MaterialStrain => materialStrain;

        public int MaterialStrainPrecision => materialStrainPrecision;

        public IReadOnlyList<ForcePerAreaUnit> MaterialStress => materialStress;

        public int MaterialStressPrecision => materialStressPrecision;

        public IReadOnlyList<ForcePerLengthUnit> SpringLinearStiffness => springLinearStiffness;

        public int SpringLinearStiffnessPrecision => springLinearStiffnessPrecision;

        public IReadOnlyList<MomentPerAngleUnit> SpringRotationalStiffness => springRotationalStiffness;

        public int SpringRotationalStiffnessPrecision => springRotationalStiffnessPrecision;

        public IReadOnlyList<ForceUnit> ForcesForce => forcesForce;

        public int ForcesForcePrecision => forcesForcePrecision;

        public IReadOnlyList<ForcePerLengthUnit> ForcesForcePerLength => forcesForcePerLength;

        public int ForcesForcePerLengthPrecision => forcesForcePerLengthPrecision;

        public IReadOnlyList<ForcePerAreaUnit> ForcesForcePerArea => forcesForcePerArea;

        public int ForcesForcePerAreaPrecision => forcesForcePerAreaPrecision;

        public IReadOnlyList<MomentUnit> ForcesMoment => forcesMoment;

        public int ForcesMomentPrecision => forcesMomentPrecision;

        public IReadOnlyList<MomentPerLengthUnit> ForcesMomentPerLength => forcesMomentPerLength;

        public int ForcesMomentPerLengthPrecision => forcesMomentPerLengthPrecision;

        /// <summary>
        /// Identical for every preset, since its list was set without testing the system.
        /// </summary>
        public IReadOnlyList<AngleUnit> DisplacementRotation => displacementRotation;

        public int DisplacementRotationPrecision => displacementRotationPrecision;

        public IReadOnlyList<LengthUnit> DisplacementTranslation => displacementTranslation;

        public int DisplacementTranslationPrecision => displacementTranslationPrecision;

        public IReadOnlyList<AreaUnit> ReinforcementArea => reinforcementArea;

        public int ReinforcementAreaPrecision => reinforcementAreaPrecision;

        public IReadOnlyList<AreaPerLengthUnit> ReinforcementAreaPerLength => reinforcementAreaPerLength;

        public int ReinforcementAreaPerLengthPrecision => reinforcementAreaPerLengthPrecision;

        /// <summary>
        /// Copies the nineteen precisions onto the target; its unit selections and unit system are
        /// left as they were, so a caller wanting those applied must set them separately.
        /// </summary>
        public void CopyPrecisionsTo(IWallUnits units)
        {
            // The check runs before any property is written; for a non-null target every
            // assignment below runs in sequence and overwrites whatever precision the target held.
            if (units == null)
                throw new ArgumentNullException(nameof(units));

            // Reads through the properties, which return the same values as the fields; the order
            // follows the field declarations.
            units.DimensionStructurePrecision = DimensionStructurePrecision;
            units.DimensionSectionPrecision = DimensionSectionPrecision;
            units.DimensionAnglePrecision = DimensionAnglePrecision;
            units.MaterialWeightVolumePrecision = MaterialWeightVolumePrecision;
            units.MaterialYoungModulusPrecision = MaterialYoungModulusPrecision;
            units.MaterialStrengthPrecision = MaterialStrengthPrecision;
            units.MaterialStrainPrecision = MaterialStrainPrecision;
            units.MaterialStressPrecision = MaterialStressPrecision;
            units.SpringLinearStiffnessPrecision = SpringLinearStiffnessPrecision;
            units.SpringRotationalStiffnessPrecision = SpringRotationalStiffnessPrecision;
            units.ForcesForcePrecision = ForcesForcePrecision;
            units.ForcesForcePerLengthPrecision = ForcesForcePerLengthPrecision;
            units.ForcesForcePerAreaPrecision = ForcesForcePerAreaPrecision;
            units.ForcesMomentPrecision = ForcesMomentPrecision;
            units.ForcesMomentPerLengthPrecision = ForcesMomentPerLengthPrecision;
            // Only these two assignments carry 7. Example: after copying from any preset the
            // target's DisplacementTranslationPrecision is 7, while DimensionStructurePrecision is
            // 4.
            units.DisplacementRotationPrecision = DisplacementRotationPrecision;
            units.DisplacementTranslationPrecision = DisplacementTranslationPrecision;
            units.ReinforcementAreaPrecision = ReinforcementAreaPrecision;
            // Last of the nineteen assignments; the method returns nothing and makes no other
            // change to the target.
            units.ReinforcementAreaPerLengthPrecision = ReinforcementAreaPerLengthPrecision;
        }
    }
}
