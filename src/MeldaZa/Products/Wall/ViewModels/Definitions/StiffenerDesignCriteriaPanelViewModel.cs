/*
 * Panel view model for editing the project's stiffener design criteria definitions, following the
 * same pattern as the cracking coefficient panel. ItemsSelector picks the list from WallModel, and
 * rows are marked assigned through stiffener definitions' labels. The validator gets the rows
 * during setup and loses them on window close. A form view model is created once the view exists.
 * It is reloaded by UpdateForm and whenever a row's Layout changes, and it takes part in error
 * checking and clearing. Before the base validation runs, a custom check requires the project's
 * definitions to contain at least one circular layout and at least one non-circular layout.
 */
using System;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Definitions.Forms;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.Products.Wall.Views.Definitions;
using Lazy = System.Lazy<MeldaZa.Products.Wall.Views.Definitions.StiffenerDesignCriteriaPanelView2>;

namespace MeldaZa.Products.Wall.ViewModels.Definitions;

internal sealed class StiffenerDesignCriteriaPanelViewModel :
	DefinitionViewModelBase<StiffenerDesignCriteriaDefinitionModel, StiffenerDesignCriteriaPanelView2>, IProjectDataPanel, IStiffenerDesignCriteriaPanel
{
	private readonly IDefinitionsContext definitionsContext;
	private readonly IWallLimits wallLimits;
	private readonly IStiffenerDesignCriteriaValidator validator;

	public StiffenerDesignCriteriaPanelViewModel(Lazy view, IDefinitionsContext definitionsContext, IServiceContainer services,
		IWallLimits wallLimits, IStiffenerDesignCriteriaValidator validator) : base(Strings.StringStiffenerDesignCriteria_CAMEL, view, services,
		definitionsContext)
	{
		this.definitionsContext = definitionsContext;
		this.wallLimits = wallLimits;
		this.validator = validator;
	}

	/// <summary>
	/// Null until OnViewInitialized runs. UpdateForm, CheckHasErrors and ClearErrors all
	/// dereference it, so they depend on the view having been initialized.
	/// </summary>
	public StiffenerDesignCriteriaFormViewModel FormViewModel { get; private set; }

	protected override Func<WallModel, IObservableCollection<StiffenerDesignCriteriaDefinitionModel>> ItemsSelector { get; } =
		model => model.StiffenerDesignCriteriaDefinitions;

	protected override string DefinitionIsUsedOrAssignedMessage =>
		Strings.StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted.AddPeriod();

	public override bool HasErrors => base.HasErrors;

	public override void InitializeData()
	{
		PrepareItems();
		base.InitializeData();
	}

	protected override void OnViewInitialized(StiffenerDesignCriteriaPanelView2 view)
	{
		base.OnViewInitialized(view);
		// Created after the base initialization, and given this panel and the initialized View.
		FormViewModel = new StiffenerDesignCriteriaFormViewModel(this, View);
	}

	protected override void SetupValidator()
	{
		// The validator gets the live row collection before the base setup.
		validator.ToataStiffenerDesignCriterias = ItemsData;
		base.SetupValidator();
	}

	protected override void SetupAssignedStates()
	{
		// A row counts as assigned when some stiffener definition with a non-null design criteria
		// reference carries the row's label as its DesignCriteriaLabel.
		var assigned = definitionsContext.Model.StiffenerDefinitions.Where(x => x.StiffenerDesignCriteriaDefinition != null)
			.Select(x => x.DesignCriteriaLabel)
			.ToHashSet();

		foreach (var item in ItemsData)
		{
			item.IsAssigned = assigned.Contains(item.Label);
		}

		base.SetupAssignedStates();
	}

	protected override void UpdateForm()
	{
		// Refreshes the form from the current data.
		FormViewModel.LoadData();
	}

	/// <summary>
	/// This static list is shared by every instance. It lists the four layouts in fixed order with
	/// localized captions, for selection in the view.
	/// </summary>
	public static CustomObservableCollection<ComboItem<StiffenerReinforcementLayout>> AvailableLayouts { get; } =
	[
		new ComboItem<StiffenerReinforcementLayout>(StiffenerReinforcementLayout.ParallelToWall, Strings.StringParallelToWall),
		new ComboItem<StiffenerReinforcementLayout>(StiffenerReinforcementLayout.NormalToWall, Strings.StringNormalToWall),
		new ComboItem<StiffenerReinforcementLayout>(StiffenerReinforcementLayout.Rectangular, Strings.StringRectangular),
		new ComboItem<StiffenerReinforcementLayout>(StiffenerReinforcementLayout.Circular, Strings.StringCircular)
	];

	protected override bool CanAddNewRow(object parameter)
	{
		// The row count must stay strictly below the design criteria limit.
		return ItemsData.Count < wallLimits.StiffenerDesignCriteriaDefinitions;
	}

	public override void OnWindowClosing()
	{
		// Detaches the rows from the validator when the window closes.
		validator.ToataStiffenerDesignCriterias = null;
		base.OnWindowClosing();
	}

	public override void OnPanelDeactivated()
	{
		base.OnPanelDeactivated();
		ReleaseResources();
	}

	/// <summary>
	/// The base handling runs first. Only a change to Layout reloads the form, which can then
	/// reflect the IsEnabled value the Layout setter recomputed.
	/// </summary>
	protected override void OnItemChanged(CollectionItemChangedEventArgs args)
	{
		base.OnItemChanged(args);

		if (args.PropertyName == nameof(StiffenerDesignCriteriaDefinitionModel.Layout))
		{
			UpdateForm();
		}
	}

	protected override StiffenerDesignCriteriaDefinitionModel CreateNewRow()
	{
		if (SelectedItem != null)
		{
			// A copy of the selected row gets a new id and the next prefixed label. Its IsEnabled
			// is recomputed from the copied layout.
			var definitionModel = new StiffenerDesignCriteriaDefinitionModel(SelectedItem)
			{
				Guid = IdHelpers.GenerateId(),
				Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(item => item.Label).ToList(),
					StiffenerDesignCriteriaDefinition.LabelPrefix)
			};

			return definitionModel;
		}
		var defaultDefinition = GetDefaultDefinition();
		return defaultDefinition;
	}

	public override void CommitChanges()
	{
		SyncItemsToProject();
	}

	protected override bool IsSelectedItemAssigned()
	{
		return SelectedItem != null && SelectedItem.IsAssigned;
	}

	public override bool CheckHasErrors()
	{
		// Errors count if the base check, the form or this panel's HasErrors reports any.
		return base.CheckHasErrors() || FormViewModel.HasErrors || HasErrors;
	}

	public override void ClearErrors()
	{
		base.ClearErrors();
		// The form's errors are cleared together with the panel's errors.
		FormViewModel.ClearErrors();

	}

	public override bool ValidateCustomErrors(bool showErrors = true)
	{
		// Both checks read the project model's collection through definitionsContext, not
		// ItemsData.
		var containsCircularLayout = definitionsContext.Model.StiffenerDesignCriteriaDefinitions.Any(
			item => item.Layout == StiffenerReinforcementLayout.Circular);

		var containsNonCircularLayout = definitionsContext.Model.StiffenerDesignCriteriaDefinitions.Any(
			item => item.Layout != StiffenerReinforcementLayout.Circular);

		// The check fails when either kind of layout is missing. Two Rectangular rows fail, an
		// empty collection fails, and one Circular row plus one ParallelToWall row passes on to
		// the base validation.
		if (!containsCircularLayout || !containsNonCircularLayout)
		{
			// With showErrors false, the method still returns false but shows no dialog.
			if (showErrors)
			{
				var errorMessage = DialogService.PrepareMessage(Strings.StringInvalidDataSpecified.AddPeriod(),
					Strings.StringAtLeastOneStiffenerDesignCriteriaWithCircularReinforcementLayoutAndOneWithNonCircularReinforcementLayoutMustBeAdded
					.AddPeriod());

				DialogService.Error(DialogService.ActiveWindow, errorMessage);
			}

			return false;
		}

		return base.ValidateCustomErrors();
	}

	private StiffenerDesignCriteriaDefinitionModel GetDefaultDefinition()
	{
		// Wraps the service's default definition in a model, then makes its prefixed label unique
		// among the existing rows.
		var definitionModel = new StiffenerDesignCriteriaDefinitionModel(Services.DefaultDefinitions.CreateStiffenerDesignCriteria());
		WallModelHelper.EnsureUniqueLabel(ItemsData, definitionModel, StiffenerDesignCriteriaDefinition.LabelPrefix);

		return definitionModel;
	}
}
