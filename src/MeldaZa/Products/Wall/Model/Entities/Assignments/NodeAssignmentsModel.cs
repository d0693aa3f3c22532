/*
 * Holds the spring, support and point-load assignments of one node, and keeps each definition in
 * step with its label while raising change notifications through the base class. Point loads live
 * in a dictionary keyed by load case, so a node carries at most one point load per case, and
 * adding another for the same case replaces it. The copy constructors and copy methods fill that
 * dictionary through AddPointLoad. RekeyPointLoads rebuilds the keys from each load's
 * LoadCaseDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments
{
  internal sealed class NodeAssignmentsModel : NotifyPropertyChangedObjectBase, INodeAssignmentsModel, INodeAssignments
  {
    #region Fields

    private string springLabel;

    private string supportLabel;

    private SpringDefinitionModel springDefinition;
    private SupportDefinitionModel supportDefinition;

    /// <summary>
    /// Keyed by each load's LoadCase string; a null LoadCase makes the dictionary indexer throw
    /// ArgumentNullException.
    /// </summary>
    private readonly Dictionary<string, PointLoadAssignmentModel> pointLoadAssignments = new Dictionary<string, PointLoadAssignmentModel>();

    #endregion // Fields

    #region Constructors

    public NodeAssignmentsModel()
    {
    }

    /// <summary>
    /// Copies labels and point loads but no definitions, so SpringDefinition and SupportDefinition
    /// stay null until they are set.
    /// </summary>
    public NodeAssignmentsModel(INodeAssignments other)
    {
      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      springLabel = other.SpringLabel;
      supportLabel = other.SupportLabel;

      foreach (var pointLoadAssignment in other.PointLoads)
      {
        AddPointLoad(new PointLoadAssignmentModel(pointLoadAssignment));
      }
    }

    /// <summary>
    /// Shares the same definition objects as other, but each point load becomes a new
    /// PointLoadAssignmentModel; the cast picks the constructor overload for
    /// IPointLoadAssignmentModel.
    /// </summary>
    public NodeAssignmentsModel(INodeAssignmentsModel other)
    {
      if (other == null)
      {
        throw new ArgumentNullException(nameof(other));
      }

      springLabel = other.SpringLabel;
      supportLabel = other.SupportLabel;

      supportDefinition = other.SupportDefinition;
      springDefinition = other.SpringDefinition;

      foreach (var pointLoadAssignment in other.PointLoadsAssignments)
      {
        AddPointLoad(new PointLoadAssignmentModel((IPointLoadAssignmentModel)pointLoadAssignment));
      }
    }

    #endregion // Constructors

    #region Operations

    public string SpringLabel { get => springLabel; set => SetProperty(ref springLabel, value); }

    public string SupportLabel { get => supportLabel; set => SetProperty(ref supportLabel, value); }

    /// <summary>
    /// Setting a different definition also overwrites SpringLabel with its Label, or with null when
    /// cleared, so the label follows the definition; assigning the same reference does nothing.
    /// </summary>
    public SpringDefinitionModel SpringDefinition
    {
      get => springDefinition;
      set
      {
        if (springDefinition != value)
        {
          springDefinition = value;
          SpringLabel = value?.Label;

          RaisePropertyChanged(nameof(SpringDefinition));
        }
      }
    }

    public SupportDefinitionModel SupportDefinition
    {
      get => supportDefinition;
      set
      {
        if (supportDefinition != value)
        {
          SupportLabel = value?.Label;
          supportDefinition = value;

          RaisePropertyChanged(nameof(SupportDefinition));
        }
      }
    }

    /// <summary>
    /// Returns a new list on each read, so adding to or removing from it leaves the node unchanged;
    /// AddPointLoad and RemovePointLoad change the stored loads.
    /// </summary>
    public IReadOnlyList<PointLoadAssignmentModel> PointLoadsAssignments => pointLoadAssignments.Values.ToList();

    IList<IPointLoadAssignment> INodeAssignments.PointLoads => PointLoadsAssignments.OfType<IPointLoadAssignment>().ToList();

    /// <summary>
    /// Merges rather than replaces: point loads are swapped for clones only when other has any, and
    /// each definition is taken only when other's is not null, so an empty source keeps this node's
    /// own values.
    /// </summary>
    public void CopyFrom(NodeAssignmentsModel other)
    {
      if (other.PointLoadsAssignments.Any())
      {
        pointLoadAssignments.Clear();

        other.PointLoadsAssignments.ForEach(AddPointLoadCopy);
      }

      if (other.SpringDefinition != null)
      {
        SpringDefinition = other.SpringDefinition;
      }

      if (other.SupportDefinition != null)
      {
        SupportDefinition = other.SupportDefinition;
      }
    }

    /// <summary>
    /// Writes the fields directly, skipping the setter's change check and its notifications; with
    /// raiseEvent false no listener hears of the change.
    /// </summary>
    public void SetSupportDefinition(SupportDefinitionModel supportdef, bool raiseEvent)
    {
      supportDefinition = supportdef;
      supportLabel = supportdef?.Label;

      if (raiseEvent)
      {
        RaisePropertyChanged(nameof(SupportDefinition));
        RaisePropertyChanged(nameof(SupportLabel));
      }
    }

    public void SetSpringDefinition(SpringDefinitionModel sprdef, bool raiseEvent)
    {
      springDefinition = sprdef;
      springLabel = sprdef?.Label;

      if (raiseEvent)
      {
        RaisePropertyChanged(nameof(SpringDefinition));
        RaisePropertyChanged(nameof(SpringLabel));
      }
    }

    /// <summary>
    /// Replaces everything, including with null definitions. Labels are copied first; a definition
    /// that differs from the current one then rewrites its label from the definition's Label, while
    /// an unchanged definition leaves the copied label in place.
    /// </summary>
    public void CopyFromAssignments(INodeAssignmentsModel other)
    {
      SpringLabel = other.SpringLabel;
      SupportLabel = other.SupportLabel;

      SpringDefinition = other.SpringDefinition;
      SupportDefinition = other.SupportDefinition;

      pointLoadAssignments.Clear();
      foreach (var load in other.PointLoadsAssignments)
      {
        AddPointLoad(load.Clone());
      }
    }

    public NodeAssignments ToStorageModel() => new NodeAssignments(this);

    /// <summary>
    /// A load whose LoadCase matches an existing key replaces it, so adding two loads for case "D"
    /// leaves only the second.
    /// </summary>
    public void AddPointLoad(PointLoadAssignmentModel concentratedLoad)
    {
      if (concentratedLoad == null)
      {
        throw new ArgumentNullException(nameof(concentratedLoad));
      }

      string key = concentratedLoad.LoadCase;
      pointLoadAssignments[key] = concentratedLoad;
    }

    /// <summary>
    /// Rebuilds the dictionary from each load's LoadCaseDefinition.Case and then copies that Case
    /// back into LoadCase, so keys and LoadCase agree again; every load must have a
    /// LoadCaseDefinition or the key selector throws.
    /// </summary>
    public void RekeyPointLoads()
    {
      List<PointLoadAssignmentModel> assignments = pointLoadAssignments.Values.ToList();
      pointLoadAssignments.Clear();
      pointLoadAssignments.AddByKey((IEnumerable<PointLoadAssignmentModel>)assignments, (Func<PointLoadAssignmentModel, string>)(a => a.LoadCaseDefinition.Case));
      pointLoadAssignments.Values.ForEach(a => a.LoadCase = a.LoadCaseDefinition.Case);
    }

    public bool RemovePointLoad(string concentratedLoadLabel)
    {
      if (pointLoadAssignments.Keys.Contains(concentratedLoadLabel))
      {
        pointLoadAssignments.Remove(concentratedLoadLabel);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns true only if a definition was present; afterwards both the definition and its label
    /// are null.
    /// </summary>
    public bool ClearSpringDefinition()
    {
      if (SpringDefinition != null)
      {
        SpringDefinition = null;
        SpringLabel = null;

        return true;
      }

      return false;
    }

    public bool ClearSupportDefinition()
    {
      if (SupportDefinition != null)
      {
        SupportDefinition = null;
        SupportLabel = null;

        return true;
      }

      return false;
    }

    public bool HasPointLoads() => pointLoadAssignments.Any();

    /// <summary>
    /// Returns null when no load is stored for that case; a null label makes TryGetValue throw.
    /// </summary>
    public PointLoadAssignmentModel GetPointLoad(string concentratedLoadLabel)
    {
      if (pointLoadAssignments.TryGetValue(concentratedLoadLabel, out var assignment))
      {
        return assignment;
      }

      return null;
    }

    /// <summary>
    /// Clones each load so the copied node shares no load objects with its source.
    /// </summary>
    private void AddPointLoadCopy(PointLoadAssignmentModel assignment) => AddPointLoad(assignment.Clone());

    #endregion // Operations
  }
}
