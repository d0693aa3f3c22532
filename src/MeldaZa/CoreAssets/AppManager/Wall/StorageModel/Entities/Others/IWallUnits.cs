using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    /// <summary>
    /// Represents a <c>wall unit system</c>
    /// </summary>
    public interface IWallUnits
    {
        #region properties

        /// <summary>
        /// Dimension structure unit.
        /// </summary>
        LengthUnit DimensionStructure { get; set; }
        
        /// <summary>
        /// Dimension structure precision.
        /// </summary>
        int DimensionStructurePrecision { get; set; }

        /// <summary>
        /// Dimension section unit.
        /// </summary>
        LengthUnit DimensionSection { get; set; }

        /// <summary>
        /// Dimension section precision.
        /// </summary>
        int DimensionSectionPrecision { get; set; }

        /// <summary>
        /// Dimension angle unit.
        /// </summary>
        AngleUnit DimensionAngle { get; set; }

        /// <summary>
        /// Dimension angle precision.
        /// </summary>
        int DimensionAnglePrecision { get; set; }

        /// <summary>
        /// Material weight volume unit.
        /// </summary>
        DensityAndUnitWeightUnit MaterialWeightVolume { get; set; }

        /// <summary>
        /// Material weight volume precision.
        /// </summary>
        int MaterialWeightVolumePrecision { get; set; }
        
        /// <summary>
        /// Material young's modulus unit.
        /// </summary>
        ForcePerAreaUnit MaterialYoungModulus { get; set; }

        /// <summary>
        /// Material young's modulus precision.
        /// </summary>
        int MaterialYoungModulusPrecision { get; set; }
        
        /// <summary>
        /// Material strength unit.
        /// </summary>
        ForcePerAreaUnit MaterialStrength { get; set; }
        
        /// <summary>
        /// Material strength precision.
        /// </summary>
        int MaterialStrengthPrecision { get; set; }

        /// <summary>
        /// Material strain unit.
        /// </summary>
        DimensionlessUnit MaterialStrain { get; set; }
        
        /// <summary>
        /// Material strain precision.
        /// </summary>
        int MaterialStrainPrecision { get; set; }

        /// <summary>
        /// Material stress unit.
        /// </summary>
        ForcePerAreaUnit MaterialStress { get; set; }
        
        /// <summary>
        /// Material stress precision.
        /// </summary>
        int MaterialStressPrecision { get; set; }

        /// <summary>
        /// Spring linear stiffness unit.
        /// </summary>
        ForcePerLengthUnit SpringLinearStiffness { get; set; }

        /// <summary>
        /// Spring linear stiffness precision.
        /// </summary>
        int SpringLinearStiffnessPrecision { get; set; }
        
        /// <summary>
        /// Spring rotational stiffness unit.
        /// </summary>
        MomentPerAngleUnit SpringRotationalStiffness { get; set; }
        
        /// <summary>
        /// Spring rotational stiffness precision.
        /// </summary>
        int SpringRotationalStiffnessPrecision { get; set; }

        /// <summary>
        /// Forces resultant force unit.
        /// </summary>
        ForceUnit ForcesForce { get; set; }
        
        /// <summary>
        /// Forces resultant force precision.
        /// </summary>
        int ForcesForcePrecision { get; set; }

        /// <summary>
        /// Forces resultant line force unit.
        /// </summary>
        ForcePerLengthUnit ForcesForcePerLength { get; set; }
        
        /// <summary>
        /// Forces resultant line force precision.
        /// </summary>
        int ForcesForcePerLengthPrecision { get; set; }

        /// <summary>
        /// Forces resultant area force unit.
        /// </summary>
        ForcePerAreaUnit ForcesForcePerArea { get; set; }
        
        /// <summary>
        /// Forces resultant area force precision.
        /// </summary>
        int ForcesForcePerAreaPrecision { get; set; }

        /// <summary>
        /// Forces resultant moment unit.
        /// </summary>
        MomentUnit ForcesMoment { get; set; }
        /// <summary>
        /// Forces resultant moment precision.
        /// </summary>
        int ForcesMomentPrecision { get; set; }

        /// <summary>
        /// Forces resultant line moment unit.
        /// </summary>
        MomentPerLengthUnit ForcesMomentPerLength { get; set; }
        
        /// <summary>
        /// Forces resultant line moment precision.
        /// </summary>
        int ForcesMomentPerLengthPrecision { get; set; }

        /// <summary>
        /// Displacements resultant rotation unit.
        /// </summary>
        AngleUnit DisplacementRotation { get; set; }
        
        /// <summary>
        /// Displacements resultant rotation precision.
        /// </summary>
        int DisplacementRotationPrecision { get; set; }

        /// <summary>
        /// Displacements resultant translation unit.
        /// </summary>
        LengthUnit DisplacementTranslation { get; set; }

        /// <summary>
        /// Displacements resultant translation precision.
        /// </summary>
        int DisplacementTranslationPrecision { get; set; }
        
        /// <summary>
        /// Reinforcement area unit.
        /// </summary>
        AreaUnit ReinforcementArea { get; set; }

        /// <summary>
        /// Reinforcement area precision.
        /// </summary>
        int ReinforcementAreaPrecision { get; set; }
        
        /// <summary>
        /// Reinforcement Area per Length unit.
        /// </summary>
        AreaPerLengthUnit ReinforcementAreaPerLength { get; set; }
        
        /// <summary>
        /// Reinforcement Area per Length precision.
        /// </summary>
        int ReinforcementAreaPerLengthPrecision { get; set; }
        #endregion properties
    }
}
