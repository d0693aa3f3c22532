/*
 * Represents one uniform area load for a load case as three components Wx, Wy and Wz. The case is
 * kept both as a LoadCase name and as a LoadCaseDefinitionModel reference. It uses the same copy
 * constructors, definition syncing and exact comparison as the linear area load model.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments;

internal sealed class UniformAreaLoadAssignmentModel : NotifyPropertyChangedObjectBase, IUniformAreaLoadAssignmentModel, IUniformAreaLoadAssignment
{
    private string loadCase;

    private double wx;

    private double wy;

    private double wz;

    private LoadCaseDefinitionModel loadCaseDefinition;

    public UniformAreaLoadAssignmentModel()
    {
    }

    public UniformAreaLoadAssignmentModel(IUniformAreaLoadAssignment other)
    {
        // Writes fields directly, so no notices are raised; the definition stays null because the
        // data interface holds only the case name.
        loadCase = other.LoadCase;
        wx = other.Wx;
        wy = other.Wy;
        wz = other.Wz;
    }

    public UniformAreaLoadAssignmentModel(IUniformAreaLoadAssignmentModel other)
        : this((IUniformAreaLoadAssignment)other)
    {
        // Shares other's definition instance; LoadCase keeps the copied string.
        loadCaseDefinition = other.LoadCaseDefinition;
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

    public double Wx
    {
        get
        {
            return wx;
        }
        set
        {
            SetProperty(ref wx, value, "Wx");
        }
    }

    public double Wy
    {
        get
        {
            return wy;
        }
        set
        {
            SetProperty(ref wy, value, "Wy");
        }
    }

    public double Wz
    {
        get
        {
            return wz;
        }
        set
        {
            SetProperty(ref wz, value, "Wz");
        }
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
                loadCaseDefinition = value;
                // The LoadCase setter raises its own notice before LoadCaseDefinition is reported
                // as changed; a null definition clears the name.
                LoadCase = value?.Case;
                RaisePropertyChanged("LoadCaseDefinition");
            }
        }
    }

    public void SetLoadCaseDefinition(LoadCaseDefinitionModel definition, bool raiseNotifications)
    {
        loadCaseDefinition = definition;
        // Bypasses the setters and their equality guard; notices are raised only when
        // raiseNotifications is true.
        loadCase = definition?.Case;
        if (raiseNotifications)
        {
            RaisePropertyChanged("LoadCaseDefinition");
            RaisePropertyChanged("LoadCase");
        }
    }

    public UniformAreaLoadAssignment ToAssignment()
    {
        return new UniformAreaLoadAssignment(this);
    }

    public bool HasSameValues(UniformAreaLoadAssignmentModel other)
    {
        if (other == null)
        {
            return false;
        }
        // Math.Abs(diff) <= 0.0 is true only for equal values, so this is exact equality. NaN
        // never matches, and the definition reference is not compared.
        if (LoadCase == other.LoadCase && Math.Abs(Wx - other.Wx) <= 0.0 && Math.Abs(Wy - other.Wy) <= 0.0 && Math.Abs(Wz - other.Wz) <= 0.0)
        {
            return true;
        }
        return false;
    }
}
