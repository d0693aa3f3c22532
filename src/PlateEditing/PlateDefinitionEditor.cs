/*
 * Edits one plate definition inside a bindable form: the constructor copies the label, thickness,
 * four linked definitions and id from a plate model into fields, and the property setters then
 * change those fields. The thickness and linked-definition setters go through the overridden
 * SetPropertyValue, which validates the value and enforces the project's limit on plate
 * definitions. When a change is accepted, the form has no errors and no load is running, a fresh
 * copy with a new id is written to the view model's TempSlab. LoadData refills the fields from the
 * view model's selected item under the isLoading flag, so those setters do not publish copies
 * during the refill.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Forms;
using WallInfrastructure;
using MeldaZa.Products.Wall.Model;
using App.WallModelValidation;

namespace PlateEditing
{
	[MeldaZa.Products.Wall.Model.Validation.Core.Validator(typeof(MeldaZa.Products.Wall.Model.Validation.Core.IPlateValidator), true)]
	internal sealed class PlateDefinitionEditor : Forms.BindableFormBase<PlatePropertiesEditorViewModel>, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyDataErrorInfo, WallUnitsModel.IModelCopyable, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.IDefinition, MeldaZa.Products.Wall.Model.Validation.Core.IPlateDefinitionModel, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.IPlateDefinition
	{
		private string label;

		private double thickness;

		private MeldaZa.Products.Wall.Model.Entities.Definitions.PlateCrackingCoefficientDefinitionModel crackingCoefficientDefinition;

		private MeldaZa.Products.Wall.Model.Entities.Definitions.ConcreteDefinitionModel concreteDefinition;

		private MeldaZa.Products.Wall.Model.Entities.Definitions.ReinforcementDefinitionModel reinforcementDefinition;

		private MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDesignCriteriaDefinitionModel designCriteriaDefinition;

		/// <summary>
		/// Each editor creates its own limits object, and its PlateDefinitions value is the cap on
		/// how many plate definitions a project may hold.
		/// </summary>
		private readonly App.WallModelValidation.WallLimits limits = new App.WallModelValidation.WallLimits();

		/// <summary>
		/// This flag is true only while LoadData runs, and it stops the setters from replacing
		/// TempSlab.
		/// </summary>
		private bool isLoading;

		private string guid;

		public PlateDefinitionEditor(MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel viewModel, WallInfrastructure.IPanelView panelView, MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel plate)
			: base(viewModel, panelView)
		{
			label = plate.Label;
			thickness = plate.Thickness;
			crackingCoefficientDefinition = plate.CrackingCoefficientDefinition;
			concreteDefinition = plate.ConcreteDefinition;
			reinforcementDefinition = plate.ReinforcementDefinition;
			designCriteriaDefinition = plate.DesignCriteriaDefinition;
			// The editor keeps the source plate's id, while ModelCopy always gives its copies a
			// new one.
			Guid = plate.Guid;
		}

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				// Label uses the plain SetProperty, so it skips the validation, the limit check
				// and the TempSlab update.
				SetProperty(ref label, value, "Label");
			}
		}

		public string Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}

		public double Thickness
		{
			get
			{
				return thickness;
			}
			set
			{
				// TempSlab is replaced only when the value is accepted, the form has no errors and
				// no load is in progress.
				if (SetPropertyValue(ref thickness, value) && !base.HasErrors && !isLoading)
				{
					base.ViewModel.TempSlab = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				}
			}
		}

		public string ConcreteLabel
		{
			get
			{
				return ConcreteDefinition?.Label;
			}
			// The label is read from ConcreteDefinition, so any value assigned here is discarded;
			// the three label properties below work the same way.
			set
			{
			}
		}

		public string ReinforcementLabel
		{
			get
			{
				return ReinforcementDefinition?.Label;
			}
			set
			{
			}
		}

		public string DesignCriteriaLabel
		{
			get
			{
				return DesignCriteriaDefinition?.Label;
			}
			set
			{
			}
		}

		public string CrackingCoefficientsLabel
		{
			get
			{
				return CrackingCoefficientDefinition?.Label;
			}
			set
			{
			}
		}

		public MeldaZa.Products.Wall.Model.Entities.Definitions.PlateCrackingCoefficientDefinitionModel CrackingCoefficientDefinition
		{
			get
			{
				return crackingCoefficientDefinition;
			}
			set
			{
				if (SetPropertyValue(ref crackingCoefficientDefinition, value) && !base.HasErrors && !isLoading)
				{
					base.ViewModel.TempSlab = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				}
			}
		}

		public MeldaZa.Products.Wall.Model.Entities.Definitions.ConcreteDefinitionModel ConcreteDefinition
		{
			get
			{
				return concreteDefinition;
			}
			set
			{
				if (SetPropertyValue(ref concreteDefinition, value) && !base.HasErrors && !isLoading)
				{
					base.ViewModel.TempSlab = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				}
			}
		}

		public MeldaZa.Products.Wall.Model.Entities.Definitions.ReinforcementDefinitionModel ReinforcementDefinition
		{
			get
			{
				return reinforcementDefinition;
			}
			set
			{
				if (SetPropertyValue(ref reinforcementDefinition, value) && !base.HasErrors && !isLoading)
				{
					base.ViewModel.TempSlab = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				}
			}
		}

		public MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDesignCriteriaDefinitionModel DesignCriteriaDefinition
		{
			get
			{
				return designCriteriaDefinition;
			}
			set
			{
				if (SetPropertyValue(ref designCriteriaDefinition, value) && !base.HasErrors && !isLoading)
				{
					base.ViewModel.TempSlab = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				}
			}
		}

		protected override bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			// While the view model is inactive, the value is stored without validation, change
			// notification uses a fixed name instead of the caller's, and the method reports
			// success even if the value did not change.
			if (!base.ViewModel.IsActive)
			{
				SetProperty(ref field, value, "SetPropertyAndValidateAllProperties");
				return true;
			}
			if (this.SetAndValidate(ref field, value, propertyName))
			{
				// Validation errors already recorded for this property reject the change, even
				// though the field now holds the new value.
				if (GetErrorMessages(propertyName).Any())
				{
					return false;
				}
				MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel plate = (MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel)ModelCopy();
				// Adding to the count is rejected only when the edited plate matches no existing
				// definition and the project is already at the cap. For example, with a cap of 10
				// and 10 definitions, a new combination is refused, while one equal to an existing
				// definition is accepted.
				if (!base.ViewModel.Project.Model.PlateDefinitions.Any((MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel x) => x.CompareProperties(plate)) && base.ViewModel.Project.Model.PlateDefinitions.Count >= limits.PlateDefinitions)
				{
					AddError(propertyName, MeldaZa.CoreAssets.Localizer.Strings.StringNoOfSlabDefinitionsShouldBeLessOrEqualToX.FormatWith(limits.PlateDefinitions));
				}
				else
				{
					RemoveError(propertyName);
					return true;
				}
			}
			// This false result covers an unchanged value, and a value that SetAndValidate did not
			// accept.
			return false;
		}

		public override void SetFormExpanded(bool expanded) => IsFormExpanded = expanded;

		public override void LoadData()
		{
			// Validation is reset before the selection check, so old errors are cleared even when
			// nothing is selected.
			ResetValidation();
			if (base.ViewModel.SelectedItem == null)
			{
				return;
			}
			isLoading = true;
			// Thickness is written straight to the field, so its validation and refresh are
			// triggered by hand below.
			thickness = base.ViewModel.SelectedItem.Thickness;
			ConcreteDefinition = base.ViewModel.SelectedItem.ConcreteDefinition;
			DesignCriteriaDefinition = base.ViewModel.SelectedItem.DesignCriteriaDefinition;
			ReinforcementDefinition = base.ViewModel.SelectedItem.ReinforcementDefinition;
			CrackingCoefficientDefinition = base.ViewModel.SelectedItem.CrackingCoefficientDefinition;
			ValidateCallerProperty("Thickness");
			RefreshProperties("Thickness");
			isLoading = false;
		}

		public override object ModelCopy()
		{
			// A new PlateDefinitionModel is built from this editor, which implements the
			// plate-definition interface, and is given a freshly generated id.
			return new MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDefinitionModel(this)
			{
				Guid = SchemaAndOptions.IdHelpers.GenerateId()
			};
		}
	}
}
