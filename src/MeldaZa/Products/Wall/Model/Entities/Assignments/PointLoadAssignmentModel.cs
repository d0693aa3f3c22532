/*
 * Represents one point load for a load case: forces Px, Py and Pz, moments Mx, My and Mz, and a
 * value Ez. The load case is kept both as a LoadCase name and as a LoadCaseDefinitionModel
 * reference. Constructors write fields directly and raise nothing; afterwards, the
 * LoadCaseDefinition setter or SetLoadCaseDefinition keeps the name in step with the definition.
 * Clone and HasSameValues copy and compare loads.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments;

internal sealed class PointLoadAssignmentModel : NotifyPropertyChangedObjectBase, IPointLoadAssignmentModel, IPointLoadAssignment
{
    private LoadCaseDefinitionModel loadCaseDefinition;

    private double pz;

    private double px;

    private double py;

    private double mx;

    private double my;

    private double mz;

    private double ez;

    private string loadCase;

    public PointLoadAssignmentModel()
    {
    }

    public PointLoadAssignmentModel(LoadCaseDefinitionModel loadCase)
    {
        // Stores only the definition; the LoadCase string stays null until the LoadCaseDefinition
        // setter or SetLoadCaseDefinition runs.
        loadCaseDefinition = loadCase ?? throw new ArgumentNullException("loadCase");
    }

    /// <summary>
    /// Sets Pz, Mx and My; Px, Py, Mz and Ez keep their default of 0.
    /// </summary>
    public PointLoadAssignmentModel(LoadCaseDefinitionModel loadCase, double pz, double mx, double my)
    {
        loadCaseDefinition = loadCase ?? throw new ArgumentNullException("loadCase");
        this.pz = pz;
        this.mx = mx;
        this.my = my;
    }

    internal PointLoadAssignmentModel(IPointLoadAssignment other)
    {
        // Copies fields without raising notifications; the definition reference stays null because
        // the data interface carries only the case name.
        loadCase = other.LoadCase;
        ez = other.Ez;
        px = other.Px;
        py = other.Py;
        pz = other.Pz;
        mx = other.Mx;
        my = other.My;
        mz = other.Mz;
    }

    internal PointLoadAssignmentModel(IPointLoadAssignmentModel other)
        : this((IPointLoadAssignment)other)
    {
        if (other == null)
        {
            throw new ArgumentNullException("other");
        }
        // Set after the chained field copy, so the copy shares other's definition object and keeps
        // its copied LoadCase string.
        loadCaseDefinition = other.LoadCaseDefinition;
    }

    public LoadCaseDefinitionModel LoadCaseDefinition
    {
        get
        {
            return loadCaseDefinition;
        }
        set
        {
            if (loadCaseDefinition != value)
            {
                // The changing notice goes out before either field is written; the LoadCase setter
                // then raises its own notice before LoadCaseDefinition is reported as changed.
                RaisePropertyChanging("LoadCaseDefinition");
                loadCaseDefinition = value;
                LoadCase = value?.Case;
                RaisePropertyChanged("LoadCaseDefinition");
            }
        }
    }

    public double Ez
    {
        get
        {
            return ez;
        }
        set
        {
            SetProperty(ref ez, value, "Ez");
        }
    }

    public string LoadCase
    {
        get
        {
            return loadCase;
        }
        set
        {
            SetProperty(ref loadCase, value, "LoadCase");
        }
    }

    public double Pz
    {
        get
        {
            return pz;
        }
        set
        {
            SetProperty(ref pz, value, "Pz");
        }
    }

    public double Px
    {
        get
        {
            return px;
        }
        set
        {
            SetProperty(ref px, value, "Px");
        }
    }

    public double Py
    {
        get
        {
            return py;
        }
        set
        {
            SetProperty(ref py, value, "Py");
        }
    }

    public double Mx
    {
        get
        {
            return mx;
        }
        set
        {
            SetProperty(ref mx, value, "Mx");
        }
    }

    public double My
    {
        get
        {
            return my;
        }
        set
        {
            SetProperty(ref my, value, "My");
        }
    }

    public double Mz
    {
        get
        {
            return mz;
        }
        set
        {
            SetProperty(ref mz, value, "Mz");
        }
    }

    public string LoadCaseDisplayValue
    {
        get
        {
            // A load with no linked definition shows an empty string rather than its LoadCase
            // name.
            if (LoadCaseDefinition == null)
            {
                return string.Empty;
            }
            return LoadCaseDefinition.DisplayValue;
        }
    }

    public void SetLoadCaseDefinition(LoadCaseDefinitionModel definition, bool raiseNotifications)
    {
        loadCaseDefinition = definition;
        loadCase = definition?.Case;
        if (raiseNotifications)
        {
            RaisePropertyChanged("LoadCaseDefinition");
            RaisePropertyChanged("LoadCase");
        }
    }

    public bool HasSameValues(PointLoadAssignmentModel other)
    {
        if (other == null)
        {
            return false;
        }
        // The forces and moments are compared exactly, and LoadCase is compared with an ordinal
        // string compare. Ez and the definition reference are not compared, and NaN in any
        // compared field makes the loads unequal.
        if (string.Equals(LoadCase, other.LoadCase) && Mx == other.Mx && My == other.My && Mz == other.mz && Px == other.Px && Py == other.Py && Pz == other.Pz)
        {
            return true;
        }
        return false;
    }

    public PointLoadAssignmentModel Clone()
    {
        // Goes through the model constructor, so the clone copies all values but shares the same
        // definition instance.
        return new PointLoadAssignmentModel((IPointLoadAssignmentModel)this);
    }
}
