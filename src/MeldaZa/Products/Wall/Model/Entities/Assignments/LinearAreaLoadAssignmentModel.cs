/*
 * Represents one linear area load for a single load case: a load case name plus a top and a bottom
 * record, each with a Y position and three components Wx, Wy and Wz. The load case is kept twice,
 * as the LoadCase string and as a LoadCaseDefinitionModel reference. The LoadCaseDefinition setter
 * and SetLoadCaseDefinition keep the string in step with the definition's Case. Data copies come
 * in through the interface constructors, and ToAssignment hands this model to the storage
 * LinearAreaLoadAssignment.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments;

internal sealed class LinearAreaLoadAssignmentModel : NotifyPropertyChangedObjectBase, ILinearAreaLoadAssignmentModel, ILinearAreaLoadAssignment
{
    private string loadCase;

    private double topY;

    private double topWx;

    private double topWy;

    private double topWz;

    private double bottomY;

    private double bottomWx;

    private double bottomWy;

    private double bottomWz;

    private LoadCaseDefinitionModel loadCaseDefinition;

    public LinearAreaLoadAssignmentModel()
    {
    }

    /// <summary>
    /// Copies through the public setters, so property change notices are raised. The definition
    /// reference stays null because the data interface carries only the case name, and a null other
    /// throws NullReferenceException.
    /// </summary>
    public LinearAreaLoadAssignmentModel(ILinearAreaLoadAssignment other)
    {
        LoadCase = other.LoadCase;
        TopY = other.TopY;
        TopWx = other.TopWx;
        TopWy = other.TopWy;
        TopWz = other.TopWz;
        BottomY = other.BottomY;
        BottomWx = other.BottomWx;
        BottomWy = other.BottomWy;
        BottomWz = other.BottomWz;
    }

    public LinearAreaLoadAssignmentModel(ILinearAreaLoadAssignmentModel other)
        : this((ILinearAreaLoadAssignment)other)
    {
        // Assigned to the field after the chained constructor runs, so LoadCase keeps the copied
        // string instead of being re-derived from the definition's Case.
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
                loadCaseDefinition = value;
                // Routing through the LoadCase setter raises its own notice; a null definition
                // clears the name to null.
                LoadCase = value?.Case;
                RaisePropertyChanged("LoadCaseDefinition");
            }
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

    public double TopY
    {
        get
        {
            return topY;
        }
        set
        {
            SetProperty(ref topY, value, "TopY");
        }
    }

    public double TopWx
    {
        get
        {
            return topWx;
        }
        set
        {
            SetProperty(ref topWx, value, "TopWx");
        }
    }

    public double TopWy
    {
        get
        {
            return topWy;
        }
        set
        {
            SetProperty(ref topWy, value, "TopWy");
        }
    }

    public double TopWz
    {
        get
        {
            return topWz;
        }
        set
        {
            SetProperty(ref topWz, value, "TopWz");
        }
    }

    public double BottomY
    {
        get
        {
            return bottomY;
        }
        set
        {
            SetProperty(ref bottomY, value, "BottomY");
        }
    }

    public double BottomWx
    {
        get
        {
            return bottomWx;
        }
        set
        {
            SetProperty(ref bottomWx, value, "BottomWx");
        }
    }

    public double BottomWy
    {
        get
        {
            return bottomWy;
        }
        set
        {
            SetProperty(ref bottomWy, value, "BottomWy");
        }
    }

    public double BottomWz
    {
        get
        {
            return bottomWz;
        }
        set
        {
            SetProperty(ref bottomWz, value, "BottomWz");
        }
    }

    /// <summary>
    /// Writes both fields directly, bypassing the equality guard; with raiseNotifications false no
    /// notice is raised at all.
    /// </summary>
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

    public LinearAreaLoadAssignment ToAssignment()
    {
        return new LinearAreaLoadAssignment(this);
    }

    public bool HasSameValues(LinearAreaLoadAssignmentModel other)
    {
        if (other == null)
        {
            return false;
        }
        // A tolerance of 0.0 makes each comparison exact: Math.Abs(a - b) <= 0 holds only when a
        // equals b, and fails when either side is NaN. Only the LoadCase string is compared, not
        // the LoadCaseDefinition reference.
        double tolerance = 0.0;
        if (LoadCase == other.LoadCase && Math.Abs(TopY - other.TopY) <= tolerance && Math.Abs(TopWx - other.topWx) <= tolerance && Math.Abs(TopWy - other.TopWy) <= tolerance && Math.Abs(TopWz - other.TopWz) <= tolerance && Math.Abs(BottomY - other.BottomY) <= tolerance && Math.Abs(BottomWx - other.BottomWx) <= tolerance && Math.Abs(BottomWy - other.BottomWy) <= tolerance && Math.Abs(BottomWz - other.BottomWz) <= tolerance)
        {
            return true;
        }
        return false;
    }
}
