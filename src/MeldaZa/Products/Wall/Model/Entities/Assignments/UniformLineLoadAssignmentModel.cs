/*
 * Holds one uniform line load for a single load case: an eccentricity, the three values Wx, Wy and
 * Wz, and the load case definition the load belongs to. The LoadCaseDefinition setter keeps the
 * load case string and its definition in step. AssignLoadCaseDefinition links them without a
 * change check and raises notifications only on request.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments
{
  internal sealed class UniformLineLoadAssignmentModel : NotifyPropertyChangedObjectBase,
                                                         IUniformLineLoadAssignmentModel,
                                                         IUniformLineLoadAssignment
  {
    #region Fields

    private string loadCase;
    private double eccentricity;
    private double wx;
    private double wy;
    private double wz;

    private LoadCaseDefinitionModel loadCaseDefinition;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Copies the load case string and the values but no definition, which stays null until linked.
    /// </summary>
    public UniformLineLoadAssignmentModel(IUniformLineLoadAssignment other)
    {
      loadCase = other.LoadCase;
      eccentricity = other.Eccentricity;
      wx = other.Wx;
      wy = other.Wy;
      wz = other.Wz;
    }

    /// <summary>
    /// Runs the other constructor for the values first, then shares other's definition object.
    /// </summary>
    public UniformLineLoadAssignmentModel(IUniformLineLoadAssignmentModel other)
      : this((IUniformLineLoadAssignment)other) => loadCaseDefinition = other.LoadCaseDefinition;

    public UniformLineLoadAssignmentModel()
    {
    }

    #endregion // Constructors

    #region Operations

    /// <summary>
    /// A different definition rewrites LoadCase from its Case, or sets it to null when cleared.
    /// </summary>
    public LoadCaseDefinitionModel LoadCaseDefinition
    {
      get => loadCaseDefinition;
      set
      {
        if (loadCaseDefinition != value)
        {
          loadCaseDefinition = value;
          LoadCase = value?.Case;

          RaisePropertyChanged(nameof(LoadCaseDefinition));
        }
      }
    }

    public string LoadCase { get => loadCase; set => SetProperty(ref loadCase, value); }

    public double Eccentricity { get => eccentricity; set => SetProperty(ref eccentricity, value); }

    public double Wx { get => wx; set => SetProperty(ref wx, value); }

    public double Wy { get => wy; set => SetProperty(ref wy, value); }

    public double Wz { get => wz; set => SetProperty(ref wz, value); }

    /// <summary>
    /// Raises both notifications together or neither, since both fields change.
    /// </summary>
    public void AssignLoadCaseDefinition(LoadCaseDefinitionModel caseDefinition, bool raiseEvent)
    {
      loadCaseDefinition = caseDefinition;
      loadCase = caseDefinition?.Case;

      if (raiseEvent)
      {
        RaisePropertyChanged(nameof(LoadCaseDefinition));
        RaisePropertyChanged(nameof(LoadCase));
      }
    }

    public UniformLineLoadAssignment ToStorageModel() => new UniformLineLoadAssignment(this);

    #endregion // Operations
  }
}
