/*
 * Holds the design settings for a plate, with a label and a string id: the curtain count, whether
 * one curtain is allowed in thick walls, minimum and maximum reinforcement ratios in each
 * direction, whether the minimum may go below code, and back and front curtain locations in each
 * direction. It is built empty, from the legacy PlateDesignCriteria entity, from another
 * IPlateDesignCriteriaDefinition, or from explicit values. Only the interface copy passes the
 * source's Guid to GetOrCreateId; the others call GenerateId.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  [DataContract(Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class PlateDesignCriteriaDefinition : IDefinition, IPlateDesignCriteriaDefinition
  {
    /// <summary>
    /// This is a const, unlike the property-based prefixes of the other definitions. Its value is
    /// compiled into calling assemblies, so those need rebuilding if it changes.
    /// </summary>
    public const string LabelPrefix = "PDC";

    public PlateDesignCriteriaDefinition()
    {
      this.Label = string.Empty;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    internal PlateDesignCriteriaDefinition([NotNull] PlateDesignCriteria other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      this.Label = other.Label;
      // The legacy curtain count is numeric, and ConvertToEnum turns it into the Courtains enum.
      this.Courtains = SchemaAndOptions.EnumHelpers.ConvertToEnum<Courtains>(other.NumCurtain);

      // Legacy flags are numbers: any value above zero is true, and zero or a negative value is
      // false.
      this.AllowOneCourtainInThickWalls = other.OneCurtainInThickWalls > 0;

      // MinRatioOfRFT and MaxRatioOfRFT feed the horizontal ratios, and the _v variants feed the
      // vertical ones.
      this.ReinforcementMinRatioHorizontal = other.MinRatioOfRFT;
      this.ReinforcementMaxRatioHorizontal = other.MaxRatioOfRFT;
      this.ReinforcementMinRatioVertical = other.MinRatioOfRFT_v;
      this.ReinforcementMaxRatioVertical = other.MaxRatioOfRFT_v;
      this.AllowMinimumRatioBelowCode = other.AllowMinimumBelowCode > 0;

      // The covers map by axis and suffix: X goes to horizontal and Y to vertical; no suffix goes
      // to the back curtain and suffix 2 to the front.
      this.BackCourtainLocationHorizontal = other.CoverToXRFT;
      this.FrontCourtainLocationHorizontal = other.CoverToXRFT2;
      this.BackCourtainLocationVertical = other.CoverToYRFT;
      this.FrontCourtainLocationVertical = other.CoverToYRFT2;

      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    public PlateDesignCriteriaDefinition([NotNull] IPlateDesignCriteriaDefinition other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      this.Label = other.Label;
      this.Courtains = other.Courtains;
      this.AllowOneCourtainInThickWalls = other.AllowOneCourtainInThickWalls;
      this.ReinforcementMinRatioHorizontal = other.ReinforcementMinRatioHorizontal;
      this.ReinforcementMinRatioVertical = other.ReinforcementMinRatioVertical;
      this.ReinforcementMaxRatioHorizontal = other.ReinforcementMaxRatioHorizontal;
      this.ReinforcementMaxRatioVertical = other.ReinforcementMaxRatioVertical;
      this.AllowMinimumRatioBelowCode = other.AllowMinimumRatioBelowCode;
      this.BackCourtainLocationHorizontal = other.BackCourtainLocationHorizontal;
      this.BackCourtainLocationVertical = other.BackCourtainLocationVertical;
      this.FrontCourtainLocationHorizontal = other.FrontCourtainLocationHorizontal;
      this.FrontCourtainLocationVertical = other.FrontCourtainLocationVertical;
      this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    /// <summary>
    /// The eight doubles are taken by position in this order: min horizontal, min vertical, max
    /// horizontal, max vertical, then (after the below-code flag) back horizontal, back vertical,
    /// front horizontal, front vertical. Swapped arguments therefore compile silently.
    /// </summary>
    public PlateDesignCriteriaDefinition([NotNull] string label, Courtains courtains,
                                         bool allowOneCourtainInThickWalls,
                                         double reinforcementMinRatioHorizontal,
                                         double reinforcementMinRatioVertical,
                                         double reinforcementMaxRatioHorizontal,
                                         double reinforcementMaxRatioVertical,
                                         bool allowMinimumRatioBelowCode, double backCourtainLocationHorizontal,
                                         double backCourtainLocationVertical,
                                         double frontCourtainLocationHorizontal,
                                         double frontCourtainLocationVertical)
    {
      this.Label = label;
      this.Courtains = courtains;
      this.AllowOneCourtainInThickWalls = allowOneCourtainInThickWalls;
      this.ReinforcementMinRatioHorizontal = reinforcementMinRatioHorizontal;
      this.ReinforcementMinRatioVertical = reinforcementMinRatioVertical;
      this.ReinforcementMaxRatioHorizontal = reinforcementMaxRatioHorizontal;
      this.ReinforcementMaxRatioVertical = reinforcementMaxRatioVertical;
      this.AllowMinimumRatioBelowCode = allowMinimumRatioBelowCode;
      this.BackCourtainLocationHorizontal = backCourtainLocationHorizontal;
      this.BackCourtainLocationVertical = backCourtainLocationVertical;
      this.FrontCourtainLocationHorizontal = frontCourtainLocationHorizontal;
      this.FrontCourtainLocationVertical = frontCourtainLocationVertical;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }


    [DataMember(Order = 0, Name = "Label")]
    public string Label { get; set; }

    [DataMember(Order = 10, Name = "Courtains")]
    public Courtains Courtains { get; set; }

    [DataMember(Order = 20, Name = "AllowOneCourtainInThickWalls")]
    public bool AllowOneCourtainInThickWalls { get; set; }


    /// <summary>
    /// The serialization order groups minimum before maximum and horizontal before vertical. This
    /// matches the full constructor's parameter order, not the order of the legacy assignments.
    /// </summary>
    [DataMember(Order = 30,
                Name = "ReinforcementMinRatioHorizontal")]
    public double ReinforcementMinRatioHorizontal { get; set; }

    [DataMember(Order = 40, Name = "ReinforcementMinRatioVertical")]
    public double ReinforcementMinRatioVertical { get; set; }

    [DataMember(Order = 50,
                Name = "ReinforcementMaxRatioHorizontal")]
    public double ReinforcementMaxRatioHorizontal { get; set; }

    [DataMember(Order = 60, Name = "ReinforcementMaxRatioVertical")]
    public double ReinforcementMaxRatioVertical { get; set; }

    [DataMember(Order = 70, Name = "AllowMinimumRatioBelowCode")]
    public bool AllowMinimumRatioBelowCode { get; set; }


    /// <summary>
    /// The location values are copied straight from the legacy cover fields, with no conversion.
    /// </summary>
    [DataMember(Order = 80,
                Name = "BackCourtainLocationHorizontal")]
    public double BackCourtainLocationHorizontal { get; set; }

    [DataMember(Order = 90, Name = "BackCourtainLocationVertical")]
    public double BackCourtainLocationVertical { get; set; }

    [DataMember(Order = 100,
                Name = "FrontCourtainLocationHorizontal")]
    public double FrontCourtainLocationHorizontal { get; set; }

    [DataMember(Order = 110, Name = "FrontCourtainLocationVertical")
        ]
    public double FrontCourtainLocationVertical { get; set; }

    /// <summary>
    /// Guid is last at Order 120, so members added after it should take higher Order values to keep
    /// the existing sequence.
    /// </summary>
    [DataMember(Order = 120, Name = "Guid")]
    public string Guid { get; set; }
  }
}
