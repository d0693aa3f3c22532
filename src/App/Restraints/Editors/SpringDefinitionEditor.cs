/*
 * Edits one spring definition made of a label and six numeric components (Dx, Dy, Dz, Rx, Ry, Rz).
 * Each component change is validated, and while the form has no errors and is not loading, a fresh
 * copy is published to the view model's TempSpringDefinition. Definitions come in through
 * LoadDefinition, which the constructor calls with a default and LoadData calls with the view
 * model's selected definition. LoadDefinition and SetSpringProperty share the isLoading flag, so
 * loading a definition never publishes a temporary copy.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Forms;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using WallInfrastructure;
using WallUnitsModel;

namespace App.Restraints.Editors
{
  [Validator(typeof(ISpringValidator), false)]
  internal sealed class SpringDefinitionEditor : BindableFormBase<RestraintsPropertiesEditorViewModel>, INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, ISpringDefinitionModel, ISpringDefinition
  {
    private string? label;

    private double dx;
    private double dy;
    private double dz;

    private double rx;
    private double ry;
    private double rz;

    private bool isLoading;

    public SpringDefinitionEditor(RestraintsPropertiesEditorViewModel viewModel, IPanelView view, SpringDefinitionModel defaultSpringDefinition)
      : base(viewModel, view)
    {
      this.LoadDefinition(defaultSpringDefinition);
    }

    public double Rx
    {
      get
      {
        return rx;
      }

      set
      {
        this.SetSpringProperty(ref rx, value, null);
      }
    }

    public double Ry
    {
      get
      {
        return ry;
      }

      set
      {
        this.SetSpringProperty(ref ry, value, null);
      }
    }

    public double Rz
    {
      get
      {
        return rz;
      }

      set
      {
        this.SetSpringProperty(ref rz, value, null);
      }
    }

    public double Dx
    {
      get
      {
        return dx;
      }

      set
      {
        this.SetSpringProperty(ref dx, value, null);
      }
    }

    public double Dy
    {
      get
      {
        return dy;
      }

      set
      {
        this.SetSpringProperty(ref dy, value, null);
      }
    }

    public double Dz
    {
      get
      {
        return dz;
      }

      set
      {
        this.SetSpringProperty(ref dz, value, null);
      }
    }

    public string? Label
    {
      get
      {
        return label;
      }

      set
      {
        // Label goes through plain SetProperty, so changing it is not validated and does not
        // refresh TempSpringDefinition.
        this.SetProperty(ref label, value);
      }
    }

    public string? Guid { get; set; }

    public override void LoadData() => this.LoadDefinition(ViewModel.SelectedSpringDefinition);

    public override void SetFormExpanded(bool expanded) => IsFormExpanded = expanded;

    /// <summary>
    /// Refreshes the shown values after a change of the display units.
    /// </summary>
    public void UpdateDisplayUnit() => RefreshAllProperties();

    public override object ModelCopy()
    {
      // Builds the model from this editor through its ISpringDefinition view and gives it a newly
      // generated id, so the copy never carries the Guid that was loaded.
      SpringDefinitionModel result = new((ISpringDefinition)this)
      {
        Guid = IdHelpers.GenerateId()
      };

      return result;
    }

    private void SetSpringProperty<T>(ref T field, T value, Action? onChanged = null, [CallerMemberName] string? propertyName = null)
    {
      // A copy is published only when the value actually changed, no property has validation
      // errors and no load is in progress; for example, entering an invalid Dx leaves
      // TempSpringDefinition at its last published state.
      if (this.SetValidatedProperty(ref field, value, null, propertyName) && !this.HasAnyErrors() && !isLoading)
      {
        onChanged?.Invoke();

        ViewModel.TempSpringDefinition = (SpringDefinitionModel)ModelCopy();
      }
    }

    private void LoadDefinition(ISpringDefinitionModel? definition)
    {
      // Set first so that the setter calls below skip publishing temporary copies.
      this.isLoading = true;

      this.ClearErrors();
      // With no definition, the setters are used, so each zeroed component is validated and
      // notified one by one.
      if (definition == null)
      {
        // Clear view
        this.Label = null;

        this.Dx = 0.0;
        this.Dy = 0.0;
        this.Dz = 0.0;

        this.Rx = 0.0;
        this.Ry = 0.0;
        this.Rz = 0.0;

        this.Guid = null;

        this.isLoading = false;

        return;
      }

      // Load view
      this.Label = definition.Label;

      // Fields are written directly to skip per-property validation and notification; errors and
      // bindings for all six are then updated in one batch call each.
      this.dx = definition.Dx;
      this.dy = definition.Dy;
      this.dz = definition.Dz;

      this.rx = definition.Rx;
      this.ry = definition.Ry;
      this.rz = definition.Rz;

      this.UpdateErrors(new string[6]
      {
        "Dx",
        "Dy",
        "Dz",
        "Rx",
        "Ry",
        "Rz",
      });

      this.RefreshProperties(new string[6]
      {
        "Dx",
        "Dy",
        "Dz",
        "Rx",
        "Ry",
        "Rz",
      });

      // Guid is copied from the definition only here, because ModelCopy always assigns a new id.
      this.Guid = definition.Guid;

      this.isLoading = false;
    }
  }
}
