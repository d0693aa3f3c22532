/*
 * Holds one concrete material as a serializable record: a label, compressive strength, density and
 * unit weight, Young's modulus, Poisson ratio, a precast flag and a string id. Four constructors
 * fill it: an empty one, one that converts the legacy Concrete entity, a copy from any
 * IConcreteDefinition, and one that takes every value. Every constructor except the interface copy
 * draws a fresh id from GenerateId, while the copy passes the source's Guid through GetOrCreateId.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  /// <summary>
  /// The Namespace is part of the XML contract, so changing it stops earlier documents from
  /// matching these members.
  /// </summary>
  [DataContract(Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class ConcreteDefinition : IConcreteDefinition, IDefinition
  {
    public ConcreteDefinition()
    {
      this.Label = string.Empty;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    /// <summary>
    /// The legacy field names differ: UnitWeight feeds DensityAndUnitWeight and Ec feeds
    /// YoungModulus. Precast is numeric, so any value above zero gives true, and zero or a negative
    /// value gives false.
    /// </summary>
    internal ConcreteDefinition([NotNull] Concrete other)
    {
      this.Label = other.Label;
      this.CompressiveStrength = other.CompressiveStrength;
      this.DensityAndUnitWeight = other.UnitWeight;
      this.YoungModulus = other.Ec;
      this.PoissonRatio = other.PoissonRatio;
      this.IsPrecast = other.Precast > 0;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    public ConcreteDefinition([NotNull] IConcreteDefinition other)
    {
      this.Label = other.Label;
      this.CompressiveStrength = other.CompressiveStrength;
      this.DensityAndUnitWeight = other.DensityAndUnitWeight;
      this.YoungModulus = other.YoungModulus;
      this.PoissonRatio = other.PoissonRatio;
      this.IsPrecast = other.IsPrecast;
      this.Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    public ConcreteDefinition([NotNull] string label, double compressiveStrength, double densityAndUnitWeight,
                              double youngModulus, double poissonRatio, bool isPrecast)
    {
      this.Label = label;
      this.CompressiveStrength = compressiveStrength;
      this.DensityAndUnitWeight = densityAndUnitWeight;
      this.YoungModulus = youngModulus;
      this.PoissonRatio = poissonRatio;
      this.IsPrecast = isPrecast;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    [DataMember(Name = "Label", Order = 0)]
    public string Label { get; set; }

    [DataMember(Name = "CompressiveStrength", Order = 10)]
    public double CompressiveStrength { get; set; }

    [DataMember(Name = "DensityAndUnitWeight", Order = 20)]
    public double DensityAndUnitWeight { get; set; }

    [DataMember(Name = "YoungModulus", Order = 30)]
    public double YoungModulus { get; set; }

    [DataMember(Name = "PoissonRatio", Order = 40)]
    public double PoissonRatio { get; set; }

    [DataMember(Name = "IsPrecast", Order = 50)]
    public bool IsPrecast { get; set; }

    [DataMember(Order = 60, Name = "Guid")]
    public string Guid { get; set; }

    /// <summary>
    /// It is static and has no DataMember, so it is never written out with the record.
    /// </summary>
    public static string LabelPrefix { get; } = "Con";
  }
}
