/*
 * Stores a label and four cracking coefficients with a string id as a serializable definition:
 * service and ultimate values, each in-plane and out-of-plane. Instances come from the legacy
 * PlateCracking entity, from another IPlateCrackingCoefficientDefinition, from explicit values, or
 * empty. Only the interface copy passes the source's Guid to GetOrCreateId; the rest call
 * GenerateId.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  [DataContract(Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class PlateCrackingCoefficientDefinition : IDefinition, IPlateCrackingCoefficientDefinition
  {
    /// <summary>
    /// The legacy names put the direction first, so OutPlaneUltimate maps to UltimateOutOfPlane and
    /// InPlaneService maps to ServiceInPlane, and likewise for the other two.
    /// </summary>
    internal PlateCrackingCoefficientDefinition([NotNull] PlateCracking other)
    {
      Label = other.Label;
      UltimateOutOfPlane = other.OutPlaneUltimate;
      UltimateInPlane = other.InPlaneUltimate;
      ServiceInPlane = other.InPlaneService;
      ServiceOutOfPlane = other.OutPlaneService;
      Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    public PlateCrackingCoefficientDefinition([NotNull] IPlateCrackingCoefficientDefinition other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      Label = other.Label;
      ServiceInPlane = other.ServiceInPlane;
      ServiceOutOfPlane = other.ServiceOutOfPlane;
      UltimateInPlane = other.UltimateInPlane;
      UltimateOutOfPlane = other.UltimateOutOfPlane;
      Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    public PlateCrackingCoefficientDefinition()
    {
      this.Label = string.Empty;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    /// <summary>
    /// All four values are doubles taken in the order service in-plane, service out-of-plane,
    /// ultimate in-plane, ultimate out-of-plane, so swapped arguments compile without any warning.
    /// </summary>
    public PlateCrackingCoefficientDefinition([NotNull] string label, double serviceInPlane,
                                              double serviceOutOfPlane, double ultimateInPlane,
                                              double ultimateOutOfPlane)
    {
      this.Label = label;
      this.ServiceInPlane = serviceInPlane;
      this.ServiceOutOfPlane = serviceOutOfPlane;
      this.UltimateInPlane = ultimateInPlane;
      this.UltimateOutOfPlane = ultimateOutOfPlane;
      this.Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }


    /// <summary>
    /// The getter returns the literal on each call; as a static member it is never serialized.
    /// </summary>
    public static string LabelPrefix { get { return "PCC"; } }

    [DataMember(Order = 0, Name = "Label")]
    public string Label { get; set; }

    /// <summary>
    /// The serialization order puts the two service values before the two ultimate ones, whatever
    /// order the constructors assign them in.
    /// </summary>
    [DataMember(Order = 10, Name = "ServiceInPlane")]
    public double ServiceInPlane { get; set; }

    [DataMember(Order = 20, Name = "ServiceOutOfPlane")]
    public double ServiceOutOfPlane { get; set; }

    [DataMember(Order = 30, Name = "UltimateInPlane")]
    public double UltimateInPlane { get; set; }

    [DataMember(Order = 40, Name = "UltimateOutOfPlane")]
    public double UltimateOutOfPlane { get; set; }

    [DataMember(Order = 50, Name = "Guid")]
    public string Guid { get; set; }
  }
}
