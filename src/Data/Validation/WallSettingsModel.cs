/*
 * Holds an editable set of wall project settings: unit system, design code, project name,
 * description, date, the two edge extensions, and label order, type and placement. Its copy
 * constructor takes all eleven values from another IModelInfo, and each property setter goes
 * through the base SetProperty so bound views are notified of edits. ToModelInfo hands the current
 * state back out as a ModelInfo, so a caller can copy settings in, let the user edit them, and
 * then convert the result.
 */
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

#nullable disable
namespace Data.Validation
{
  internal sealed class WallSettingsModel : NotifyPropertyChangedObjectBase, IEditableWallSettings, global::Wall.Project.IModelInfo
  {
    private UnitSystem unitSystem;
    private DesignCode designCode;
    private string project;
    private string description;
    private DateTime date;
    private double edgeExtensionVertical;
    private double edgeExtensionHorizontal;
    private LabelOrderAndType verticalLabelOrderAndType;
    private LabelOrderAndType horizontalLabelOrderAndType;
    private VerticalLocation verticalLabelsLocation;
    private HorizontalLocation horizontalLabelsLocation;

    public WallSettingsModel(global::Wall.Project.IModelInfo other)
    {
      // Null is rejected before any field is assigned, so no partly copied model is ever created.
      if (other == null)
        throw new ArgumentNullException(nameof (other));
      this.designCode = other.DesignCode;
      this.unitSystem = other.UnitSystem;
      this.project = other.Project;
      this.description = other.Description;
      this.date = other.Date;
      this.edgeExtensionHorizontal = other.EdgeExtensionHorizontal;
      this.edgeExtensionVertical = other.EdgeExtensionVertical;
      this.verticalLabelOrderAndType = other.VerticalLabelOrderAndType;
      this.horizontalLabelOrderAndType = other.HorizontalLabelOrderAndType;
      this.verticalLabelsLocation = other.VerticalLabelsLocation;
      this.horizontalLabelsLocation = other.HorizontalLabelsLocation;
    }

    /// <summary>
    /// Leaves every field at its default (null strings, zero extensions, DateTime.MinValue), so
    /// callers must fill in the properties they need.
    /// </summary>
    public WallSettingsModel()
    {
    }

    public UnitSystem UnitSystem
    {
      get => this.unitSystem;
      // Every setter passes nameof of its own property, so the notified name stays correct if the
      // property is renamed.
      set => this.SetProperty<UnitSystem>(ref this.unitSystem, value, nameof (UnitSystem));
    }

    public DesignCode DesignCode
    {
      get => this.designCode;
      set => this.SetProperty<DesignCode>(ref this.designCode, value, nameof (DesignCode));
    }

    public string Project
    {
      get => this.project;
      set => this.SetProperty<string>(ref this.project, value, nameof (Project));
    }

    public string Description
    {
      get => this.description;
      set => this.SetProperty<string>(ref this.description, value, nameof (Description));
    }

    /// <summary>
    /// The value is stored exactly as given; its Kind and time of day are left unchanged.
    /// </summary>
    public DateTime Date
    {
      get => this.date;
      set => this.SetProperty<DateTime>(ref this.date, value, nameof (Date));
    }

    /// <summary>
    /// No range check is done here, so negative, zero or NaN extensions are stored unchanged.
    /// </summary>
    public double EdgeExtensionVertical
    {
      get => this.edgeExtensionVertical;
      set => this.SetProperty<double>(ref this.edgeExtensionVertical, value, nameof (EdgeExtensionVertical));
    }

    public double EdgeExtensionHorizontal
    {
      get => this.edgeExtensionHorizontal;
      set => this.SetProperty<double>(ref this.edgeExtensionHorizontal, value, nameof (EdgeExtensionHorizontal));
    }

    public LabelOrderAndType VerticalLabelOrderAndType
    {
      get => this.verticalLabelOrderAndType;
      set => this.SetProperty<LabelOrderAndType>(ref this.verticalLabelOrderAndType, value, nameof (VerticalLabelOrderAndType));
    }

    public LabelOrderAndType HorizontalLabelOrderAndType
    {
      get => this.horizontalLabelOrderAndType;
      set => this.SetProperty<LabelOrderAndType>(ref this.horizontalLabelOrderAndType, value, nameof (HorizontalLabelOrderAndType));
    }

    public VerticalLocation VerticalLabelsLocation
    {
      get => this.verticalLabelsLocation;
      set => this.SetProperty<VerticalLocation>(ref this.verticalLabelsLocation, value, nameof (VerticalLabelsLocation));
    }

    public HorizontalLocation HorizontalLabelsLocation
    {
      get => this.horizontalLabelsLocation;
      set => this.SetProperty<HorizontalLocation>(ref this.horizontalLabelsLocation, value, nameof (HorizontalLabelsLocation));
    }

    /// <summary>
    /// The cast hands this object to ModelInfo through the IModelInfo interface, so the result is
    /// built from the property values at the time of the call.
    /// </summary>
    public ModelInfo ToModelInfo() => new ModelInfo((global::Wall.Project.IModelInfo)this);
  }
}
