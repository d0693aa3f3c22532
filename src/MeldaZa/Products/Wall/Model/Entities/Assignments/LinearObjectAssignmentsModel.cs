/*
 * Groups the assignments attached to one linear object: an optional support and stiffener, a
 * numeric Id shown as "S" plus the number, and at most one uniform line load per load case. The
 * support and stiffener are each held as a definition reference plus its label. Loads live in a
 * dictionary keyed by each load's LoadCase string, so adding a load for an existing case replaces
 * it. RekeyUniformLineLoads rebuilds the keys from each load's definition. The model copy
 * constructor shares definitions and clones each load, while the data copy constructor keeps
 * labels only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fclp.Internals.Extensions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments;

internal sealed class LinearObjectAssignmentsModel : NotifyPropertyChangedObjectBase, ILinearObjectAssignmentsModel, ILinearObjectAssignments
{
    private string supportLabel;

    private SupportDefinitionModel supportDefinition;

    private string stiffenerLabel;

    private StiffenerDefinitionModel stiffenerDefinition;

    private int id;

    /// <summary>
    /// Keyed by load case name; Dictionary rejects null keys with ArgumentNullException, so a load
    /// with a null LoadCase cannot be stored.
    /// </summary>
    private readonly Dictionary<string, UniformLineLoadAssignmentModel> uniformLineLoads = new Dictionary<string, UniformLineLoadAssignmentModel>();

    public LinearObjectAssignmentsModel(ILinearObjectAssignmentsModel other)
    {
        if (other == null)
        {
            throw new ArgumentNullException("other");
        }
        supportLabel = other.SupportLabel;
        // The definition objects are shared with other, not copied; only the loads are cloned,
        // through AddUniformLineLoadCopy.
        supportDefinition = other.SupportDefinition;
        stiffenerLabel = other.StiffenerLabel;
        stiffenerDefinition = other.StiffenerDefinition;
        id = other.Id;
        other.UniformLineLoadsAssignments.ForEach(AddUniformLineLoadCopy);
    }

    public LinearObjectAssignmentsModel(ILinearObjectAssignments other)
    {
        if (other == null)
        {
            throw new ArgumentNullException("other");
        }
        supportLabel = other.SupportLabel;
        // Only labels come from data; SupportDefinition and StiffenerDefinition stay null until
        // SetSupportDefinition or SetStiffenerDefinition links them.
        stiffenerLabel = other.StiffenerLabel;
        id = other.Id;
        other.UniformLineLoads.ForEach(AddUniformLineLoadFromData);
    }

    public LinearObjectAssignmentsModel()
    {
    }

    public SupportDefinitionModel SupportDefinition
    {
        get
        {
            return supportDefinition;
        }
        set
        {
            if (supportDefinition != value)
            {
                supportDefinition = value;
                SupportLabel = value?.Label;
                RaisePropertyChanged("SupportDefinition");
            }
        }
    }

    public StiffenerDefinitionModel StiffenerDefinition
    {
        get
        {
            return stiffenerDefinition;
        }
        set
        {
            if (stiffenerDefinition != value)
            {
                stiffenerDefinition = value;
                StiffenerLabel = value?.Label;
                RaisePropertyChanged("StiffenerDefinition");
            }
        }
    }

    public string SupportLabel
    {
        get
        {
            return supportLabel;
        }
        set
        {
            SetProperty(ref supportLabel, value, "SupportLabel");
        }
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            SetProperty(ref id, value, "Id");
            // Raised on every set, even when Id is unchanged, because DisplayId is derived from
            // Id: for example, Id 7 displays as "S7".
            RaisePropertyChanged("DisplayId");
        }
    }

    public string DisplayId => $"S{Id}";

    public string StiffenerLabel
    {
        get
        {
            return stiffenerLabel;
        }
        set
        {
            SetProperty(ref stiffenerLabel, value, "StiffenerLabel");
        }
    }

    /// <summary>
    /// Builds a new list on each read, so callers get a snapshot; later changes to the dictionary
    /// do not show in it.
    /// </summary>
    public IReadOnlyList<UniformLineLoadAssignmentModel> UniformLineLoadsAssignments => uniformLineLoads.Values.ToList();

    IReadOnlyList<IUniformLineLoadAssignment> ILinearObjectAssignments.UniformLineLoads => uniformLineLoads.Values.OfType<IUniformLineLoadAssignment>().ToList();

    public void SetStiffenerDefinition(StiffenerDefinitionModel definition, bool raiseNotifications)
    {
        stiffenerDefinition = definition;
        stiffenerLabel = definition?.Label;
        if (raiseNotifications)
        {
            RaisePropertyChanged("StiffenerDefinition");
            RaisePropertyChanged("StiffenerLabel");
        }
    }

    public void SetSupportDefinition(SupportDefinitionModel definition, bool raiseNotifications)
    {
        supportDefinition = definition;
        supportLabel = definition?.Label;
        if (raiseNotifications)
        {
            RaisePropertyChanged("SupportDefinition");
            RaisePropertyChanged("SupportLabel");
        }
    }

    public void AddUniformLineLoad(UniformLineLoadAssignmentModel load)
    {
        if (load == null)
        {
            throw new ArgumentNullException("surfaceLoad");
        }
        string loadCase = load.LoadCase;
        // Indexer assignment replaces any load already stored for the same case instead of
        // throwing.
        uniformLineLoads[loadCase] = load;
    }

    public void RekeyUniformLineLoads()
    {
        List<UniformLineLoadAssignmentModel> list = uniformLineLoads.Values.ToList();
        uniformLineLoads.Clear();
        // The values are snapshotted before Clear so they can be re-added under each definition's
        // current Case. Each load's LoadCaseDefinition must be non-null, or this throws
        // NullReferenceException.
        uniformLineLoads.AddByKey(list, (UniformLineLoadAssignmentModel load) => load.LoadCaseDefinition.Case);
        uniformLineLoads.Values.ForEach(delegate(UniformLineLoadAssignmentModel load)
        {
            // Syncs each stored LoadCase string with its new key, so later lookups by LoadCase
            // match.
            load.LoadCase = load.LoadCaseDefinition.Case;
        });
    }

    public bool RemoveUniformLineLoad(string loadCase)
    {
        if (!uniformLineLoads.Keys.Contains(loadCase))
        {
            return false;
        }
        uniformLineLoads.Remove(loadCase);
        return true;
    }

    public void ClearUniformLineLoads()
    {
        uniformLineLoads.Clear();
    }

    public bool ClearSupportDefinition()
    {
        if (SupportDefinition != null)
        {
            // Returns true only when a definition was present; the label is cleared along with it.
            SupportDefinition = null;
            SupportLabel = null;
            return true;
        }
        return false;
    }

    public UniformLineLoadAssignmentModel FindUniformLineLoad(string loadCase)
    {
        // The guard is needed because TryGetValue throws ArgumentNullException for a null key;
        // with it, a null case simply finds nothing.
        if (loadCase == null)
        {
            return null;
        }
        if (!uniformLineLoads.TryGetValue(loadCase, out var value))
        {
            return null;
        }
        return value;
    }

    private void AddUniformLineLoadCopy(UniformLineLoadAssignmentModel load)
    {
        AddUniformLineLoad(new UniformLineLoadAssignmentModel((IUniformLineLoadAssignmentModel)load));
    }

    private void AddUniformLineLoadFromData(IUniformLineLoadAssignment load)
    {
        AddUniformLineLoad(new UniformLineLoadAssignmentModel(load));
    }
}
