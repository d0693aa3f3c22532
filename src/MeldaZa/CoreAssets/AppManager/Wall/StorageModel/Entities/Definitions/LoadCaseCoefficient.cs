/*
 * Pairs a load case name with a numeric factor and a string id, serialized under the Wall_10_0_0
 * contract namespace. The copy constructor rejects null and passes the source's Guid to
 * GetOrCreateId, while the other two constructors generate a new id.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using DataContractAttribute = System.Runtime.Serialization.DataContractAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  /// <summary>
  /// In the debugger each item reads as its load case, a dash, then its coefficient.
  /// </summary>
  [DebuggerDisplay("{" + nameof(LoadCase) + "} - {" + nameof(Coefficient) + "}")]
  [DataContract(Name = "LoadCaseCoefficient", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class LoadCaseCoefficient : ILoadCaseCoefficient
  {
    public LoadCaseCoefficient([NotNull] ILoadCaseCoefficient other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      LoadCase = other.LoadCase;
      Coefficient = other.Coefficient;
      Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    public LoadCaseCoefficient()
    {
      LoadCase = string.Empty;
      Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    /// <summary>
    /// loadCase is stored as given, null included; only the parameterless constructor defaults it
    /// to an empty string.
    /// </summary>
    public LoadCaseCoefficient(string loadCase, double coefficient)
    {
      LoadCase = loadCase;
      Coefficient = coefficient;
      Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    [DataMember(Order = 0, Name = "LoadCase")]
    public string LoadCase { get; set; }

    [DataMember(Order = 10, Name = "Coefficient")]
    public double Coefficient { get; set; }

    [DataMember(Name = "Guid", Order = 20)]
    public string Guid { get; set; }
  }
}
