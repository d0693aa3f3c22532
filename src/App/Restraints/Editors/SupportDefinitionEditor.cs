/*
 * A form that edits one support definition: a label plus six bool flags, Dx Dy Dz and Rx Ry Rz. It
 * loads a definition into its fields, and each valid, user-driven flag change pushes a new copy
 * into the view model's TempSupportDefinition. The _initializing flag stops these copies while
 * fields are being loaded.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Forms;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;
using WallInfrastructure;
using WallUnitsModel;

namespace App.Restraints.Editors;

[Validator(typeof(ViewModelKind), false)]
internal sealed class SupportDefinitionEditor : BindableFormBase<RestraintsPropertiesEditorViewModel>, INotifyPropertyChanged, INotifyDataErrorInfo, IModelCopyable, IDefinition, ISupportDefinitionData, ISupportDefinition
{
	private string label;

	private bool dx;

	private bool dy;

	private bool dz;

	private bool rx;

	private bool ry;

	private bool rz;

	/// <summary>
	/// True only inside SynchronizeWithSelectedItem, where it blocks TempSupportDefinition updates.
	/// </summary>
	private bool _initializing;

	public bool Rx
	{
		get
		{
			return rx;
		}
		set
		{
			SetAndNotify(ref rx, value);
		}
	}

	public bool Ry
	{
		get
		{
			return ry;
		}
		set
		{
			SetAndNotify(ref ry, value);
		}
	}

	public bool Rz
	{
		get
		{
			return rz;
		}
		set
		{
			SetAndNotify(ref rz, value);
		}
	}

	public bool Dx
	{
		get
		{
			return dx;
		}
		set
		{
			SetAndNotify(ref dx, value);
		}
	}

	public bool Dy
	{
		get
		{
			return dy;
		}
		set
		{
			SetAndNotify(ref dy, value);
		}
	}

	public bool Dz
	{
		get
		{
			return dz;
		}
		set
		{
			SetAndNotify(ref dz, value);
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			// Label uses SetProperty rather than SetAndNotify, so a label edit alone does not
			// refresh TempSupportDefinition.
			SetProperty(ref label, value, "Label");
		}
	}

	public string Guid { get; set; }

	private void SetAndNotify<T>(ref T field, T value, Action action = null, [CallerMemberName] string propertyName = null)
	{
		// The copy is pushed only when SetValidatedProperty returns true, the form has no errors,
		// and no load is in progress.
		if (SetValidatedProperty(ref field, value, null, propertyName) && !HasAnyErrors() && !_initializing)
		{
			action?.Invoke();
			// Each change publishes a fresh copy, never this form instance itself.
			ViewModel.TempSupportDefinition = (SupportDefinitionModel)ModelCopy();
		}
	}

	public SupportDefinitionEditor(RestraintsPropertiesEditorViewModel viewModel, IPanelView view, SupportDefinitionModel supportDefinition)
		: base(viewModel, view)
	{
		SynchronizeWithSelectedItem(supportDefinition);
	}

	public override void LoadData()
	{
		// Reloads the form from the view model's current selection, not from the definition passed
		// to the constructor.
		SynchronizeWithSelectedItem(base.ViewModel.SelectedSupportDefinition);
	}

	public override void SetFormExpanded(bool expanded)
	{
		IsFormExpanded = expanded;
	}

	public override object ModelCopy()
	{
		SupportDefinitionModel supportDefinitionModel = new SupportDefinitionModel((ISupportDefinition)this);
		// Each copy gets a newly generated Guid, so it never carries the Guid shown in the form.
		supportDefinitionModel.Guid = IdHelpers.GenerateId();
		return supportDefinitionModel;
	}

	private void SynchronizeWithSelectedItem(ISupportDefinitionData selectedSupportDefinition)
	{
		// Set before any field is assigned, so the property setters below publish no temporary
		// copies.
		_initializing = true;
		ResetValidation();
		if (selectedSupportDefinition == null)
		{
			// A null definition clears every field and the Guid. Validation is reset only once on
			// this path.
			Label = null;
			Dx = false;
			Dy = false;
			Dz = false;
			Rx = false;
			Ry = false;
			Rz = false;
			Guid = null;
			_initializing = false;
			return;
		}
		Label = selectedSupportDefinition.Label;
		Dx = selectedSupportDefinition.Dx;
		Dy = selectedSupportDefinition.Dy;
		Dz = selectedSupportDefinition.Dz;
		Rx = selectedSupportDefinition.Rx;
		Ry = selectedSupportDefinition.Ry;
		Rz = selectedSupportDefinition.Rz;
		Guid = selectedSupportDefinition.Guid;
		// Reset again after loading, so errors raised while the fields were assigned do not
		// remain.
		ResetValidation();
		_initializing = false;
	}
}
