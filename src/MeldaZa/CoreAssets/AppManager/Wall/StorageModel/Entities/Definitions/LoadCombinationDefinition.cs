/*
 * Represents a load combination as a label and an ordered list of LoadCaseCoefficient entries,
 * plus a string id. It can be built from the legacy LoadCombination, whose positional factors
 * become cases named by letter, from another ILoadCombinationDefinition as a deep copy, or from a
 * label and a list that is kept by reference. Clone reuses the interface copy path.
 * HasEqualCoefficients compares two combinations entry by entry and ignores label and id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions
{
  [DebuggerDisplay("{" + nameof(Label) + "} - {" + nameof(LoadCaseCoefficients) + ".Count}")]
  [DataContract(Name = "LoadCombinationDefinition", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
  public sealed class LoadCombinationDefinition : IDefinition, ILoadCombinationDefinition
  {
    [DataMember(Name = "LoadCaseCoefficients", Order = 10)]
    public List<LoadCaseCoefficient> LoadCaseCoefficients { get; set; } = new List<LoadCaseCoefficient>();

    internal LoadCombinationDefinition([NotNull] LoadCombination other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      Label = other.Label;
      LoadCaseCoefficients = new List<LoadCaseCoefficient>();
      Guid = SchemaAndOptions.IdHelpers.GenerateId();

      for (var i = 0; i < other.Factor.Length; i++)
      {
        // The factor index becomes an ASCII capital letter: index 0 gives "A" and index 2 gives
        // "C".
        var loadCase = (char)(65 + i);
        LoadCaseCoefficients.Add(new LoadCaseCoefficient(loadCase.ToString(), other.Factor[i]));
      }
    }

    public LoadCombinationDefinition([NotNull] string label,
                                     [NotNull] List<LoadCaseCoefficient> loadCaseCoefficients)
    {
      this.Label = label;
      // The caller's list is stored by reference, so later edits to that list change this
      // combination.
      LoadCaseCoefficients = loadCaseCoefficients;
      Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }

    public LoadCombinationDefinition([NotNull] ILoadCombinationDefinition other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other));

      Label = other.Label;
      // Each entry is copied into a new LoadCaseCoefficient, so the copy shares no items with the
      // source.
      LoadCaseCoefficients = other.Coefficients.Select(item => new LoadCaseCoefficient(item)).ToList();
      Guid = SchemaAndOptions.IdHelpers.GetOrCreateId(other.Guid);
    }

    public LoadCombinationDefinition()
    {
      this.Label = string.Empty;
      Guid = SchemaAndOptions.IdHelpers.GenerateId();
    }


    [DataMember(Name = "Label", Order = 0)]
    public string Label { get; set; }

    [DataMember(Order = 20, Name = "Guid")]
    public string Guid { get; set; }

    IList<ILoadCaseCoefficient> ILoadCombinationDefinition.Coefficients
    {
      // Returns a new list on each call, so adding to it does not change LoadCaseCoefficients;
      // OfType also drops any null entries.
      get { return LoadCaseCoefficients.OfType<ILoadCaseCoefficient>().ToList(); }
    }

    public LoadCombinationDefinition Clone() { return new LoadCombinationDefinition((ILoadCombinationDefinition)this); }

    public bool HasEqualCoefficients(LoadCombinationDefinition other)
    {
      if (other == null) return false;

      // Same count
      if (LoadCaseCoefficients.Count != other.LoadCaseCoefficients.Count) return false;

      // Same coefficients
      for (var i = 0; i < LoadCaseCoefficients.Count; i++)
      {
        var thisItem = LoadCaseCoefficients[i];
        var otherItem = other.LoadCaseCoefficients[i];

        if (!string.Equals(thisItem.LoadCase, otherItem.LoadCase)) return false;
        // The tolerance is inclusive: 1.2 against 1.20005 (difference 0.00005) passes, and 1.2
        // against 1.2002 fails. Because the test is negated, a NaN coefficient also fails. Names
        // are compared ordinally and by position, so the same entries in a different order count
        // as unequal.
        if (!(Math.Abs(thisItem.Coefficient - otherItem.Coefficient) <= 0.0001)) return false;
      }

      return true;
    }

    public static string UltimateLabelPrefix { get; } = "U";

    public static string ServiceLabelPrefix { get; } = "S";
  }
}
