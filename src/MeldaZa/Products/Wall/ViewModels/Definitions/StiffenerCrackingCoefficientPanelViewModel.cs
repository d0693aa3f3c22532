/*
 * Panel view model for editing the project's list of stiffener cracking coefficient definitions.
 * It builds on DefinitionViewModelBase, and ItemsSelector picks the list out of WallModel. A row
 * is marked assigned when a stiffener definition refers to it by label. The validator gets the
 * panel's rows during setup and loses them when the window closes, and CommitChanges writes the
 * rows back to the project. A new row is either a relabelled copy of the selected row with a new
 * id or a default definition, and the row count is capped by the wall limits.
 */
using System;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.Model.Validation.API;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using Lazy = System.Lazy<MeldaZa.Products.Wall.Views.Definitions.StiffenerCrackingCoefficientPanel>;

namespace MeldaZa.Products.Wall.ViewModels.Definitions;

internal sealed class StiffenerCrackingCoefficientPanelViewModel : DefinitionViewModelBase<StiffenerCrackingCoefficientDefinitionModel,
	StiffenerCrackingCoefficientPanel>, IProjectDataPanel, IStiffenerCrackingCoefficientPanel
{
	private readonly IDefinitionsContext definitionsContext;
	private readonly IWallLimits wallLimits;
	/// <summary>
	/// Receives the panel's row collection in SetupValidator and is detached in OnWindowClosing.
	/// </summary>
	private readonly IStiffenerCrackingCoefficientValidator stiffenerCrackingCoefficientValidator;

	public StiffenerCrackingCoefficientPanelViewModel(Lazy view, IServiceContainer services, IDefinitionsContext definitionsContext, IWallLimits wallLimits, IStiffenerCrackingCoefficientValidator stiffenerCrackingCoefficientValidator) : base(Strings.StringStiffenerCrackingCoefficient, view, services, definitionsContext)
	{
		this.definitionsContext = definitionsContext;
		this.wallLimits = wallLimits;
		this.stiffenerCrackingCoefficientValidator = stiffenerCrackingCoefficientValidator;
	}

	/// <summary>
	/// Tells the base class which collection of WallModel this panel edits.
	/// </summary>
	protected override Func<WallModel, IObservableCollection<StiffenerCrackingCoefficientDefinitionModel>> ItemsSelector { get; } =
		model => model.StiffenerCrackingCoefficientDefinitions;

	protected override string DefinitionIsUsedOrAssignedMessage =>
		Strings.StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted.AddPeriod();

	public override void InitializeData()
	{
		PrepareItems();
		base.InitializeData();
	}

	protected override void SetupAssignedStates()
	{
		// Only stiffener definitions with a non-null cracking coefficient reference contribute
		// their CrackingCoefficientsLabel. The HashSet keeps each row lookup below constant-time.
		var assigned = definitionsContext.Model.StiffenerDefinitions
			.Where(x => x.StiffenerCrackingCoefficientDefinition != null)
			.Select(x => x.CrackingCoefficientsLabel)
			.ToHashSet();

		foreach (var item in ItemsData)
		{
			// Every row is overwritten, so a row whose label is no longer referenced goes back to
			// unassigned.
			item.IsAssigned = assigned.Contains(item.Label);
		}

		base.SetupAssignedStates();
	}

	protected override void SetupValidator()
	{
		// The validator gets the live ItemsData collection before the base setup runs.
		stiffenerCrackingCoefficientValidator.TotalStiffenerCrackingCoefficients = ItemsData;
		base.SetupValidator();
	}

	public override void OnWindowClosing()
	{
		// Cleared when the window closes, so the validator keeps no reference to this panel's
		// rows.
		stiffenerCrackingCoefficientValidator.TotalStiffenerCrackingCoefficients = null;
		base.OnWindowClosing();
	}

	public override void CommitChanges()
	{
		SyncItemsToProject();
	}

	public override void OnPanelDeactivated()
	{
		base.OnPanelDeactivated();
		// Resources are released only after the base deactivation has run.
		ReleaseResources();
	}

	protected override StiffenerCrackingCoefficientDefinitionModel CreateNewRow()
	{
		// The copy constructor also copies the Guid. The initializer then replaces it with a new
		// id and replaces the label with the next prefixed code after the existing labels, so the
		// new row is distinct from its source.
		if (SelectedItem != null)
		{
			return new StiffenerCrackingCoefficientDefinitionModel(SelectedItem)
			{
				Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(x => x.Label).ToList(), StiffenerCrackingCoefficientDefinition.LabelPrefix),
				Guid = IdHelpers.GenerateId()
			};
		}

		// With nothing selected, the new row starts from the default definition.
		return GetDefaultDefinition();
	}

	protected override bool CanAddNewRow(object parameter)
	{
		// The comparison is strict. With a limit of 10, adding is allowed at 9 rows and refused at
		// 10.
		return ItemsData.Count < wallLimits.StiffenerCrackingCoefficientDefinitions;
	}

	protected override bool IsSelectedItemAssigned()
	{
		// Reports false when no row is selected.
		return SelectedItem != null && SelectedItem.IsAssigned;
	}

	private StiffenerCrackingCoefficientDefinitionModel GetDefaultDefinition()
	{
		// Wraps the service's default definition in a model, then adjusts its label with the
		// prefix against the existing rows so that it does not clash.
		var definitionModel = new StiffenerCrackingCoefficientDefinitionModel(Services.DefaultDefinitions.CreateStiffenerCrackingCoefficient());
		WallModelHelper.EnsureUniqueLabel(ItemsData, definitionModel, StiffenerCrackingCoefficientDefinition.LabelPrefix);

		return definitionModel;
	}
}
