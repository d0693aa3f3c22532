/*
 * Holds what is assigned to one plate: its identity (PlateId, Order, PlateType), its plate
 * definition and label, and two sets of area loads, uniform and linear. Each load set is a
 * dictionary keyed by load case string, so a plate holds at most one uniform and one linear load
 * per case, and adding a load for an existing case replaces it. The PlateDefinition setter keeps
 * definition and label in step, while SetPlateDefinition links them without the setter's checks.
 * Copy methods rebuild both dictionaries from new load objects, and RekeyAreaLoads re-derives keys
 * from each load's LoadCaseDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Core;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments
{
  internal sealed class PlateAssignmentsModel : NotifyPropertyChangedObjectBase,
                                                IPlateAssignmentsModel,
                                                IPlateAssignments
  {
    #region Fields

    private string plateLabel;

    private PlateDefinitionModel plateDefinition;

    private int order;
    private int plateId;
    private ShapeType shapeType;

    private readonly Dictionary<string, UniformAreaLoadAssignmentModel> uniformLoadAssignments = new Dictionary<string, UniformAreaLoadAssignmentModel>();
    /// <summary>
    /// Holds the linear area loads under the same keying rule as uniformLoadAssignments.
    /// </summary>
    private readonly Dictionary<string, LinearAreaLoadAssignmentModel> tributaryLoadAssignments = new Dictionary<string, LinearAreaLoadAssignmentModel>();

    #endregion // Fields

    #region Constructors

    public PlateAssignmentsModel()
    {
    }

    /// <summary>
    /// Copies identity, label and loads but never a PlateDefinition, which stays null until
    /// assigned.
    /// </summary>
    public PlateAssignmentsModel(IPlateAssignments other)
    {
      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      plateLabel = other.PlateLabel;
      order = other.Order;
      plateId = other.PlateId;
      shapeType = other.PlateType;

      other.UniformAreaLoadAssignments.ForEach(load => AddUniformAreaLoad(new UniformAreaLoadAssignmentModel(load)));
      other.LinearAreaLoadAssignments.ForEach(load => AddLinearAreaLoad(new LinearAreaLoadAssignmentModel(load)));
    }

    /// <summary>
    /// Works like the other copy constructor, but the casts choose the load constructors for the
    /// model interfaces; PlateDefinition is still not copied.
    /// </summary>
    public PlateAssignmentsModel(IPlateAssignmentsModel other)
    {
      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      plateLabel = other.PlateLabel;
      order = other.Order;
      plateId = other.PlateId;
      shapeType = other.PlateType;

      other.UniformAreaLoads.ForEach(load => AddUniformAreaLoad(new UniformAreaLoadAssignmentModel((IUniformAreaLoadAssignmentModel)load)));
      other.LinearAreaLoads.ForEach(load => AddLinearAreaLoad(new LinearAreaLoadAssignmentModel((ILinearAreaLoadAssignmentModel)load)));
    }

    #endregion // Constructors

    #region Operations

    public int PlateId
    {
      get => plateId;
      set => SetProperty(ref plateId, value);
    }

    /// <summary>
    /// Builds the display text from PlateId, e.g. 7 gives "P7" and 0 gives "P0".
    /// </summary>
    public string DisplaySlabId => $"P{PlateId}";

    public string PlateLabel
    {
      get => plateLabel;
      set => SetProperty(ref plateLabel, value);
    }

    /// <summary>
    /// These interface views and the typed lists below all return new lists on every read, so
    /// changes to them never reach the dictionaries.
    /// </summary>
    public IReadOnlyList<IUniformAreaLoadAssignment> UniformAreaLoadAssignments => uniformLoadAssignments.Values.OfType<IUniformAreaLoadAssignment>().ToList();

    public IReadOnlyList<ILinearAreaLoadAssignment> LinearAreaLoadAssignments => tributaryLoadAssignments.Values.OfType<ILinearAreaLoadAssignment>().ToList();

    public int Order { get => order; set => SetProperty(ref order, value); }

    public ShapeType PlateType { get => shapeType; set => SetProperty(ref shapeType, value); }

    public IReadOnlyList<UniformAreaLoadAssignmentModel> UniformAreaLoads => uniformLoadAssignments.Values.ToList();

    public IReadOnlyList<LinearAreaLoadAssignmentModel> LinearAreaLoads => tributaryLoadAssignments.Values.ToList();

    /// <summary>
    /// Changing the definition rewrites PlateLabel from its Label, and clearing it sets the label
    /// to null.
    /// </summary>
    public PlateDefinitionModel PlateDefinition
    {
      get => plateDefinition;
      set
      {
        if (plateDefinition != value)
        {
          plateDefinition = value;
          PlateLabel = value?.Label;

          RaisePropertyChanged(nameof(PlateDefinition));
        }
      }
    }

    public void SetPlateDefinition(PlateDefinitionModel plateDef, bool raiseEvent)
    {
      plateDefinition = plateDef;
      plateLabel = plateDef?.Label;

      if (raiseEvent)
      {
        RaisePropertyChanged(nameof(PlateDefinition));
        RaisePropertyChanged(nameof(PlateLabel));
      }
    }

    public PlateAssignments ToStorageModel() => new PlateAssignments(this);

    /// <summary>
    /// Order matters: PlateDefinition is set before PlateLabel, so other's label wins even if it
    /// differs from the definition's Label. The definition object is shared, while every load is a
    /// new copy.
    /// </summary>
    public void CopyFrom(IPlateAssignmentsModel other)
    {
      PlateType = other.PlateType;
      PlateId = other.PlateId;
      PlateDefinition = other.PlateDefinition;
      PlateLabel = other.PlateLabel;
      Order = other.Order;

      uniformLoadAssignments.Clear();
      tributaryLoadAssignments.Clear();
      other.UniformAreaLoads.ForEach(l => AddUniformAreaLoad(new UniformAreaLoadAssignmentModel((IUniformAreaLoadAssignmentModel)l)));
      other.LinearAreaLoads.ForEach(l => AddLinearAreaLoad(new LinearAreaLoadAssignmentModel((ILinearAreaLoadAssignmentModel)l)));
    }

    /// <summary>
    /// Copies everything that CopyFrom copies except the definition, which stays as it was, so the
    /// copied label may no longer match it.
    /// </summary>
    public void CopyFromAssignments(IPlateAssignments other)
    {
      PlateType = other.PlateType;
      PlateId = other.PlateId;
      PlateLabel = other.PlateLabel;
      Order = other.Order;

      uniformLoadAssignments.Clear();
      tributaryLoadAssignments.Clear();
      other.UniformAreaLoadAssignments.ForEach(l => AddUniformAreaLoad(new UniformAreaLoadAssignmentModel(l)));
      other.LinearAreaLoadAssignments.ForEach(l => AddLinearAreaLoad(new LinearAreaLoadAssignmentModel(l)));
    }

    /// <summary>
    /// Replaces any load already stored for the same LoadCase; a null LoadCase makes the indexer
    /// throw ArgumentNullException.
    /// </summary>
    public void AddUniformAreaLoad(UniformAreaLoadAssignmentModel surfaceLoad)
    {
      if (surfaceLoad == null)
      {
        throw new ArgumentNullException(nameof(surfaceLoad));
      }

      string key = surfaceLoad.LoadCase;
      uniformLoadAssignments[key] = surfaceLoad;
    }

    public bool RemoveUniformAreaLoad(string uniformAreaLoadLabel)
    {
      if (!uniformLoadAssignments.Keys.Contains(uniformAreaLoadLabel))
      {
        return false;
      }

      uniformLoadAssignments.Remove(uniformAreaLoadLabel);
      return true;
    }

    /// <summary>
    /// Enumerable.Reverse buffers the entries before yielding them, so removing from the dictionary
    /// inside the loop does not break the enumeration; each load for which
    /// DefinitionsHelper.IsVerticalOnly returns true is dropped.
    /// </summary>
    public void RemoveUnusedLinearAreaLoads()
    {
      foreach (KeyValuePair<string, LinearAreaLoadAssignmentModel> kvp in tributaryLoadAssignments.Reverse())
      {
        if (DefinitionsHelper.IsVerticalOnly(kvp.Value))
        {
          tributaryLoadAssignments.Remove(kvp.Key);
        }
      }
    }

    public void ClearUniformAreaLoads()
    {
      uniformLoadAssignments.Clear();
    }

    /// <summary>
    /// A null label returns null at once, because TryGetValue would throw on a null key.
    /// </summary>
    public UniformAreaLoadAssignmentModel GetUniformAreaLoad(string label)
    {
      if (label == null)
      {
        return null;
      }

      if (!uniformLoadAssignments.TryGetValue(label, out var area))
      {
        return null;
      }

      return area;
    }

    public void AddLinearAreaLoad(LinearAreaLoadAssignmentModel surfaceLoad)
    {
      if (surfaceLoad == null)
      {
        throw new ArgumentNullException(nameof(surfaceLoad));
      }

      string key = surfaceLoad.LoadCase;
      tributaryLoadAssignments[key] = surfaceLoad;
    }

    /// <summary>
    /// Rebuilds both dictionaries from each load's LoadCaseDefinition.Case and copies that Case
    /// back into LoadCase, so keys and load cases agree again; every load in either set must have a
    /// LoadCaseDefinition or the key selector throws.
    /// </summary>
    public void RekeyAreaLoads()
    {
      List<UniformAreaLoadAssignmentModel> loads = uniformLoadAssignments.Values.ToList();
      uniformLoadAssignments.Clear();
      uniformLoadAssignments.AddByKey((IEnumerable<UniformAreaLoadAssignmentModel>)loads, (Func<UniformAreaLoadAssignmentModel, string>)(a => a.LoadCaseDefinition.Case));
      CollectionExtensions2.ForEach(uniformLoadAssignments.Values, a => a.LoadCase = a.LoadCaseDefinition.Case);
      List<LinearAreaLoadAssignmentModel> tlLoads = tributaryLoadAssignments.Values.ToList();
      tributaryLoadAssignments.Clear();
      tributaryLoadAssignments.AddByKey((IEnumerable<LinearAreaLoadAssignmentModel>)tlLoads, (Func<LinearAreaLoadAssignmentModel, string>)(a => a.LoadCaseDefinition.Case));
      CollectionExtensions2.ForEach(tributaryLoadAssignments.Values, a => a.LoadCase = a.LoadCaseDefinition.Case);
    }

    public bool RemoveLinearAreaLoad(string tlLabell)
    {
      if (!tributaryLoadAssignments.Keys.Contains(tlLabell))
      {
        return false;
      }

      tributaryLoadAssignments.Remove(tlLabell);
      return true;
    }

    public void ClearLinearAreaLoads()
    {
      tributaryLoadAssignments.Clear();
    }

    public LinearAreaLoadAssignmentModel GetLinearAreaLoad(string label)
    {
      if (label == null)
      {
        return null;
      }

      if (!tributaryLoadAssignments.TryGetValue(label, out var area))
      {
        return null;
      }

      return area;
    }

    /// <summary>
    /// Has the same effect as ClearUniformAreaLoads.
    /// </summary>
    public void ResetUniformAreaLoads()
    {
      uniformLoadAssignments.Clear();
    }

    /// <summary>
    /// Compares only the label and the two load sets, judging loads by HasSameValues; PlateId,
    /// Order, PlateType and the definition are ignored, so plates with different ids can still
    /// count as equivalent.
    /// </summary>
    public bool IsEquivalentTo(PlateAssignmentsModel other)
    {
      if (other == null)
      {
        return false;
      }

      return PlateLabel == other.PlateLabel
             && CollectionsComparer.AreEqual(LinearAreaLoads, other.LinearAreaLoads, (a, b) => a.HasSameValues(b))
             && CollectionsComparer.AreEqual(UniformAreaLoads, other.UniformAreaLoads, (a, b) => a.HasSameValues(b));
    }

    #endregion // Operations
  }
}
