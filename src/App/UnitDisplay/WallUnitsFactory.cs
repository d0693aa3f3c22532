/*
 * Builds the display unit sets for a wall model, one for SI metric and one for US customary. Each
 * set pairs every quantity with a unit and a precision value. The two public methods pick a set by
 * unit system and throw for any other value. The private builders return a new object on every
 * call, so callers may change the result without affecting later calls.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;

namespace App.UnitDisplay
{
    internal sealed class WallUnitsFactory
    {
        /// <summary>
        /// Any value other than SIMetric or USCustomary throws ArgumentOutOfRangeException, naming
        /// the parameter and the value passed.
        /// </summary>
        public static WallUnits GetWallUnits(UnitSystem unitSystem)
        {
            switch (unitSystem)
            {
            case UnitSystem.SIMetric:
                return CreateSiMetricUnits();
            case UnitSystem.USCustomary:
                return CreateUsCustomaryUnits();
            default:
                throw new ArgumentOutOfRangeException("unitSystem", unitSystem, null);
            }
        }
        /// <summary>
        /// The SI metric set has its force-per-area unit set to kilonewton per square metre, which
        /// is the same unit CreateSiMetricUnits already assigns. The US customary set is returned
        /// unchanged. With the current builders, the result therefore matches GetWallUnits for both
        /// systems.
        /// </summary>
        public static WallUnits GetWallUnitsWithForcePerArea(UnitSystem unitSystem)
        {
            switch (unitSystem)
            {
            case UnitSystem.SIMetric:
            {
                WallUnits wallUnits = CreateSiMetricUnits();
                // This assignment applies to the new object just built, so it changes no other
                // set.
                wallUnits.ForcesForcePerArea=ForcePerAreaUnit.KiloNewtonPerSquareMeter;
                return wallUnits;
            }
            case UnitSystem.USCustomary:
                return CreateUsCustomaryUnits();
            default:
                throw new ArgumentOutOfRangeException("unitSystem", unitSystem, null);
            }
        }
        /// <summary>
        /// Structure dimensions are in feet and section dimensions and displacements in inches.
        /// Forces use kip-based units, and area loads and stresses use pound-force units.
        /// </summary>
        private static WallUnits CreateUsCustomaryUnits()
        {
            WallUnits result=new WallUnits
            {
                DimensionStructure=LengthUnit.Foot,
                DimensionStructurePrecision=2,
                DimensionSection=LengthUnit.Inch,
                DimensionSectionPrecision=2,
                DimensionAngle=AngleUnit.Degree,
                DimensionAnglePrecision=1,
                MaterialWeightVolume=DensityAndUnitWeightUnit.PoundForcePerCubicFoot,
                MaterialWeightVolumePrecision=2,
                MaterialYoungModulus=ForcePerAreaUnit.KiloPoundForcePerSquareInch,
                MaterialYoungModulusPrecision=1,
                MaterialStrength=ForcePerAreaUnit.KiloPoundForcePerSquareInch,
                MaterialStrengthPrecision=4,
                MaterialStrain=DimensionlessUnit.ConstantValue,
                MaterialStrainPrecision=4,
                MaterialStress=ForcePerAreaUnit.PoundForcePerSquareInch,
                MaterialStressPrecision=2,
                SpringLinearStiffness=ForcePerLengthUnit.KiloPoundForcePerInch,
                SpringLinearStiffnessPrecision=2,
                SpringRotationalStiffness=MomentPerAngleUnit.FootKiloPoundForcePerRadian,
                SpringRotationalStiffnessPrecision=2,
                ForcesForce=ForceUnit.KiloPoundForce,
                ForcesForcePrecision=3,
                ForcesForcePerLength=ForcePerLengthUnit.KiloPoundForcePerFoot,
                ForcesForcePerLengthPrecision=3,
                ForcesForcePerArea=ForcePerAreaUnit.PoundForcePerSquareFoot,
                ForcesForcePerAreaPrecision=4,
                ForcesMoment=MomentUnit.FootKiloPoundForce,
                ForcesMomentPrecision=3,
                ForcesMomentPerLength=MomentPerLengthUnit.FootKiloPoundForcePerFoot,
                ForcesMomentPerLengthPrecision=2,
                DisplacementRotation=AngleUnit.Radian,
                DisplacementRotationPrecision=7,
                DisplacementTranslation=LengthUnit.Inch,
                DisplacementTranslationPrecision=5,
                ReinforcementArea=AreaUnit.InchSquared,
                ReinforcementAreaPrecision=3,
                ReinforcementAreaPerLength=AreaPerLengthUnit.InchSquaredPerFoot,
                ReinforcementAreaPerLengthPrecision=3
            };
            return result;
        }
        /// <summary>
        /// Uses the same fields as the US customary builder. Structure dimensions are in metres,
        /// section dimensions, displacements and reinforcement areas in millimetre-based units, and
        /// forces in kilonewton-based units. Section dimensions and reinforcement areas get a
        /// precision of 0, where the US customary set uses 2 and 3.
        /// </summary>
        private static WallUnits CreateSiMetricUnits()
        {
            WallUnits result=new WallUnits
            {
                DimensionStructure=LengthUnit.Meter,
                DimensionStructurePrecision=3,
                DimensionSection=LengthUnit.Millimeter,
                DimensionSectionPrecision=0,
                DimensionAngle=AngleUnit.Degree,
                DimensionAnglePrecision=1,
                MaterialWeightVolume=DensityAndUnitWeightUnit.KilogramPerCubicMeter,
                MaterialWeightVolumePrecision=1,
                MaterialYoungModulus=ForcePerAreaUnit.MegaPascal,
                MaterialYoungModulusPrecision=1,
                MaterialStrength=ForcePerAreaUnit.MegaPascal,
                MaterialStrengthPrecision=3,
                MaterialStrain=DimensionlessUnit.ConstantValue,
                MaterialStrainPrecision=4,
                MaterialStress=ForcePerAreaUnit.MegaPascal,
                MaterialStressPrecision=2,
                SpringLinearStiffness=ForcePerLengthUnit.KiloNewtonPerMillimeter,
                SpringLinearStiffnessPrecision=2,
                SpringRotationalStiffness=MomentPerAngleUnit.KiloNewtonMeterPerRadian,
                SpringRotationalStiffnessPrecision=2,
                ForcesForce=ForceUnit.KiloNewton,
                ForcesForcePrecision=3,
                ForcesForcePerLength=ForcePerLengthUnit.KiloNewtonPerMeter,
                ForcesForcePerLengthPrecision=3,
                ForcesForcePerArea=ForcePerAreaUnit.KiloNewtonPerSquareMeter,
                ForcesForcePerAreaPrecision=4,
                ForcesMoment=MomentUnit.KiloNewtonMeter,
                ForcesMomentPrecision=3,
                ForcesMomentPerLength=MomentPerLengthUnit.KiloNewtonMeterPerMeter,
                ForcesMomentPerLengthPrecision=2,
                DisplacementRotation=AngleUnit.Radian,
                DisplacementRotationPrecision=7,
                DisplacementTranslation=LengthUnit.Millimeter,
                DisplacementTranslationPrecision=5,
                ReinforcementArea=AreaUnit.MillimeterSquared,
                ReinforcementAreaPrecision=0,
                ReinforcementAreaPerLength=AreaPerLengthUnit.MillimeterSquaredPerMeter,
                ReinforcementAreaPerLengthPrecision=0
            };
            // A new object is returned on each call, so the later assignment in
            // GetWallUnitsWithForcePerArea affects only that caller's copy.
            return result;
        }
    }
}
