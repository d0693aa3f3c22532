/*
 * Describes a plate by its label and thickness, plus a string id. It refers to its concrete,
 * reinforcement, design criteria and cracking coefficient entries by label strings rather than by
 * object references. The interface copy and the full constructor set all six values. The legacy
 * MatThickness constructor and the empty constructor leave the four reference labels null.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  [DataContract(Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class PlateDefinition : IDefinition, IPlateDefinition
  {
    /// <summary>
    /// This is the only constructor that does not call GenerateId: the source's Guid goes through
    /// GetOrCreateId.
    /// </summary>
    public PlateDefinition([NotNull] IPlateDefinition other)
    {
      this.Label = other.Label;
      this.Thickness = other.Thickness;
      this.ConcreteLabel = other.ConcreteLabel;
      this.ReinforcementLabel = other.ReinforcementLabel;
      this.DesignCriteriaLabel = other.DesignCriteriaLabel;
      this.CrackingCoefficientsLabel = other.CrackingCoefficientsLabel;
      this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    internal PlateDefinition([NotNull] MatThickness other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      this.Label = other.Label;
      this.Thickness = other.Thickness;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    /// <summary>
    /// Nothing here checks that the four labels name existing definitions; they are stored exactly
    /// as given.
    /// </summary>
    public PlateDefinition([NotNull] string label, double thickness, [NotNull] string concreteLabel,
                           [NotNull] string reinforcementLabel,
                           [NotNull] string designCriteriaLabel, [NotNull] string crackingCoefficientsLabel)
    {
      this.Label = label;
      this.Thickness = thickness;
      this.ConcreteLabel = concreteLabel;
      this.ReinforcementLabel = reinforcementLabel;
      this.DesignCriteriaLabel = designCriteriaLabel;
      this.CrackingCoefficientsLabel = crackingCoefficientsLabel;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    public PlateDefinition()
    {
      // Thickness stays 0 and the four reference labels stay null.
      this.Label = string.Empty;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    [DataMember(Name = "Label", Order = 0)]
    public string Label { get; set; }

    /// <summary>
    /// No unit is attached here; the value is stored as a bare double.
    /// </summary>
    [DataMember(Name = "Thickness", Order = 10)]
    public double Thickness { get; set; }

    [DataMember(Name = "ConcreteLabel", Order = 20)]
    public string ConcreteLabel { get; set; }

    [DataMember(Name = "ReinforcementLabel", Order = 30)]
    public string ReinforcementLabel { get; set; }

    [DataMember(Name = "DesignCriteriaLabel", Order = 40)]
    public string DesignCriteriaLabel { get; set; }

    [DataMember(Name = "CrackingCoefficientsLabel", Order = 50)]
    public string CrackingCoefficientsLabel { get; set; }

    [DataMember(Order = 60, Name = "Guid")]
    public string Guid { get; set; }

    /// <summary>
    /// The "Plate" prefix is static and is not serialized.
    /// </summary>
    public static string LabelPrefix { get; } = "Plate";
  }
}
