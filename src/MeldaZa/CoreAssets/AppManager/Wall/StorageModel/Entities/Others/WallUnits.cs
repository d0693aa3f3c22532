/*
 * Records the unit and an integer precision chosen for each kind of quantity in a wall model:
 * dimensions, material properties, spring stiffnesses, forces and moments, displacements and
 * reinforcement areas. Each of the nineteen quantities is a pair of a unit enum and an int
 * precision, serialized in pairs with Order steps of ten from 0 to 370. The parameterless
 * constructor leaves every unit at its enum's zero value and every precision at 0. The copy
 * constructor rejects null and copies all thirty-eight members. Unlike the definition classes, it
 * carries no label or id.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
  /// <summary>
  /// Name and Namespace fix the XML contract identity, so renaming the class does not change how
  /// stored documents are matched.
  /// </summary>
  [DataContract(Name = "WallUnits", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class WallUnits : IWallUnits
  {
    /// <summary>
    /// Nothing is initialized, so a new instance holds each enum's zero value and a precision of 0
    /// until set.
    /// </summary>
    public WallUnits() { }

    /// <summary>
    /// Any member added to the class must also be copied here, or copies will silently keep its
    /// default value.
    /// </summary>
    public WallUnits([NotNull] IWallUnits other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      // The assignments follow the serialization order pair by pair, which makes a missing line
      // easy to spot against the property list.
      DimensionStructure = other.DimensionStructure;
      DimensionStructurePrecision = other.DimensionStructurePrecision;
      DimensionSection = other.DimensionSection;
      DimensionSectionPrecision = other.DimensionSectionPrecision;
      DimensionAngle = other.DimensionAngle;
      DimensionAnglePrecision = other.DimensionAnglePrecision;
      MaterialWeightVolume = other.MaterialWeightVolume;
      MaterialWeightVolumePrecision = other.MaterialWeightVolumePrecision;
      MaterialYoungModulus = other.MaterialYoungModulus;
      MaterialYoungModulusPrecision = other.MaterialYoungModulusPrecision;
      MaterialStrength = other.MaterialStrength;
      MaterialStrengthPrecision = other.MaterialStrengthPrecision;
      MaterialStrain = other.MaterialStrain;
      MaterialStrainPrecision = other.MaterialStrainPrecision;
      MaterialStress = other.MaterialStress;
      MaterialStressPrecision = other.MaterialStressPrecision;
      SpringLinearStiffness = other.SpringLinearStiffness;
      SpringLinearStiffnessPrecision = other.SpringLinearStiffnessPrecision;
      SpringRotationalStiffness = other.SpringRotationalStiffness;
      SpringRotationalStiffnessPrecision = other.SpringRotationalStiffnessPrecision;
      ForcesForce = other.ForcesForce;
      ForcesForcePrecision = other.ForcesForcePrecision;
      ForcesForcePerLength = other.ForcesForcePerLength;
      ForcesForcePerLengthPrecision = other.ForcesForcePerLengthPrecision;
      ForcesForcePerArea = other.ForcesForcePerArea;
      ForcesForcePerAreaPrecision = other.ForcesForcePerAreaPrecision;
      ForcesMoment = other.ForcesMoment;
      ForcesMomentPrecision = other.ForcesMomentPrecision;
      ForcesMomentPerLength = other.ForcesMomentPerLength;
      ForcesMomentPerLengthPrecision = other.ForcesMomentPerLengthPrecision;
      DisplacementRotation = other.DisplacementRotation;
      DisplacementRotationPrecision = other.DisplacementRotationPrecision;
      DisplacementTranslation = other.DisplacementTranslation;
      DisplacementTranslationPrecision = other.DisplacementTranslationPrecision;
      ReinforcementArea = other.ReinforcementArea;
      ReinforcementAreaPrecision = other.ReinforcementAreaPrecision;
      ReinforcementAreaPerLength = other.ReinforcementAreaPerLength;
      ReinforcementAreaPerLengthPrecision = other.ReinforcementAreaPerLengthPrecision;
    }

    /// <summary>
    /// DimensionStructure, DimensionSection and DisplacementTranslation all use LengthUnit but are
    /// set independently, so each can hold a different length unit.
    /// </summary>
    [DataMember(Order = 0, Name = "DimensionStructure")]
    public LengthUnit DimensionStructure { get; set; }

    /// <summary>
    /// Precision is a plain int with no range check here; any value, negatives included, is stored
    /// as given.
    /// </summary>
    [DataMember(Order = 10, Name = "DimensionStructurePrecision")]
    public int DimensionStructurePrecision { get; set; }

    [DataMember(Order = 20, Name = "DimensionSection")]
    public LengthUnit DimensionSection { get; set; }

    [DataMember(Order = 30, Name = "DimensionSectionPrecision")]
    public int DimensionSectionPrecision { get; set; }

    /// <summary>
    /// AngleUnit is also used by DisplacementRotation, and the two can differ.
    /// </summary>
    [DataMember(Order = 40, Name = "DimensionAngle")]
    public AngleUnit DimensionAngle { get; set; }

    [DataMember(Order = 50, Name = "DimensionAnglePrecision")]
    public int DimensionAnglePrecision { get; set; }

    [DataMember(Order = 60, Name = "MaterialWeightVolume")]
    public DensityAndUnitWeightUnit MaterialWeightVolume { get; set; }

    [DataMember(Order = 70,
                Name = "MaterialWeightVolumePrecision")]
    public int MaterialWeightVolumePrecision { get; set; }

    /// <summary>
    /// Four members use ForcePerAreaUnit (MaterialYoungModulus, MaterialStrength, MaterialStress
    /// and ForcesForcePerArea), and each has its own precision.
    /// </summary>
    [DataMember(Order = 80, Name = "MaterialYoungModulus")]
    public ForcePerAreaUnit MaterialYoungModulus { get; set; }

    [DataMember(Order = 90,
                Name = "MaterialYoungModulusPrecision")]
    public int MaterialYoungModulusPrecision { get; set; }

    [DataMember(Order = 100, Name = "MaterialStrength")]
    public ForcePerAreaUnit MaterialStrength { get; set; }

    [DataMember(Order = 110, Name = "MaterialStrengthPrecision")]
    public int MaterialStrengthPrecision { get; set; }

    /// <summary>
    /// Strain uses DimensionlessUnit, so its unit choice is kept like any other even though the
    /// quantity has no physical dimension.
    /// </summary>
    [DataMember(Order = 120, Name = "MaterialStrain")]
    public DimensionlessUnit MaterialStrain { get; set; }

    [DataMember(Order = 130, Name = "MaterialStrainPrecision")]
    public int MaterialStrainPrecision { get; set; }

    [DataMember(Order = 140, Name = "MaterialStress")]
    public ForcePerAreaUnit MaterialStress { get; set; }

    [DataMember(Order = 150, Name = "MaterialStressPrecision")]
    public int MaterialStressPrecision { get; set; }

    /// <summary>
    /// ForcePerLengthUnit serves both this spring stiffness and ForcesForcePerLength, and each is
    /// set separately.
    /// </summary>
    [DataMember(Order = 160, Name = "SpringLinearStiffness")]
    public ForcePerLengthUnit SpringLinearStiffness { get; set; }

    [DataMember(Order = 170, Name = "SpringLinearStiffnessPrecision")
        ]
    public int SpringLinearStiffnessPrecision { get; set; }

    /// <summary>
    /// Rotational stiffness uses its own MomentPerAngleUnit, which is separate from the unit for
    /// translational springs.
    /// </summary>
    [DataMember(Order = 180, Name = "SpringRotationalStiffness")]
    public MomentPerAngleUnit SpringRotationalStiffness { get; set; }


    [DataMember(Order = 190,
                Name = "SpringRotationalStiffnessPrecision")]
    public int SpringRotationalStiffnessPrecision { get; set; }

    /// <summary>
    /// Force and its per-length and per-area variants each carry their own unit type and precision.
    /// </summary>
    [DataMember(Order = 200, Name = "ForcesForce")]
    public ForceUnit ForcesForce { get; set; }

    [DataMember(Order = 210, Name = "ForcesForcePrecision")]
    public int ForcesForcePrecision { get; set; }

    [DataMember(Order = 220, Name = "ForcesForcePerLength")]
    public ForcePerLengthUnit ForcesForcePerLength { get; set; }

    [DataMember(Order = 230, Name = "ForcesForcePerLengthPrecision")]
    public int ForcesForcePerLengthPrecision { get; set; }

    [DataMember(Order = 240, Name = "ForcesForcePerArea")]
    public ForcePerAreaUnit ForcesForcePerArea { get; set; }

    [DataMember(Order = 250, Name = "ForcesForcePerAreaPrecision")]
    public int ForcesForcePerAreaPrecision { get; set; }

    [DataMember(Order = 260, Name = "ForcesMoment")]
    public MomentUnit ForcesMoment { get; set; }

    [DataMember(Order = 270, Name = "ForcesMomentPrecision")]
    public int ForcesMomentPrecision { get; set; }

    [DataMember(Order = 280, Name = "ForcesMomentPerLength")]
    public MomentPerLengthUnit ForcesMomentPerLength { get; set; }

    [DataMember(Order = 290,
                Name = "ForcesMomentPerLengthPrecision")]
    public int ForcesMomentPerLengthPrecision { get; set; }

    [DataMember(Order = 300, Name = "DisplacementRotation")]
    public AngleUnit DisplacementRotation { get; set; }


    [DataMember(Order = 310,
                Name = "DisplacementRotationPrecision")]
    public int DisplacementRotationPrecision { get; set; }

    [DataMember(Order = 320, Name = "DisplacementTranslation")]
    public LengthUnit DisplacementTranslation { get; set; }

    [DataMember(Order = 330,
                Name = "DisplacementTranslationPrecision")]
    public int DisplacementTranslationPrecision { get; set; }

    /// <summary>
    /// The reinforcement area members form the last two pairs, and their Order values 340 to 370
    /// close the sequence.
    /// </summary>
    [DataMember(Order = 340, Name = "ReinforcementArea")]
    public AreaUnit ReinforcementArea { get; set; }

    [DataMember(Order = 350, Name = "ReinforcementAreaPrecision")]
    public int ReinforcementAreaPrecision { get; set; }

    [DataMember(Order = 360, Name = "ReinforcementAreaPerLength")]
    public AreaPerLengthUnit ReinforcementAreaPerLength { get; set; }

    [DataMember(Order = 370,
                Name = "ReinforcementAreaPerLengthPrecision")]
    public int ReinforcementAreaPerLengthPrecision { get; set; }
  }
}
