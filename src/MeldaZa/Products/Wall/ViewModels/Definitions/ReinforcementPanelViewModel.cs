/*
 * Drives the reinforcement definitions panel by binding the shared definition editor to the
 * model's ReinforcementDefinitions list, marking which rows are in use and capping how many rows
 * may exist. The shared IReinforcementValidator receives the live item list in SetupValidator, and
 * OnWindowClosing sets that list back to null, so these two calls bracket the validator's use of
 * this panel's rows. A new row either clones the selected row or comes from the service's default
 * definitions.
 */
namespace MeldaZa.Products.Wall.ViewModels.Definitions;

using System;
using System.Linq;
using Core.API;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using Strings = CoreAssets.Localizer.Strings;

internal sealed class ReinforcementPanelViewModel(
	Lazy<IReinforcementPanel> view,
	IServiceContainer services,
	IDefinitionsContext definitionsContext,
	IWallLimits wallLimits,
	IReinforcementValidator reinforcementValidator
)
	: DefinitionViewModelBase<ReinforcementDefinitionModel, IReinforcementPanel>(Strings.StringReinforcement, view, services, definitionsContext), IReinforcementDefinitionPanel
{
	private readonly IDefinitionsContext _definitionsContext = definitionsContext;
	private readonly IWallLimits _wallLimits = wallLimits;
	private readonly IReinforcementValidator _reinforcementValidator = reinforcementValidator;

	protected override Func<WallModel, CoreAssets.GUI.Framework.Collections.IObservableCollection<ReinforcementDefinitionModel>> ItemsSelector => model => model.ReinforcementDefinitions;

	protected override string DefinitionIsUsedOrAssignedMessage => Strings.StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted.AsExclamationTitle();

	public override void InitializeData()
	{
		PrepareItems();
		base.InitializeData();
	}

	protected override void SetupAssignedStates()
	{
		// A reinforcement counts as assigned when its label matches the ReinforcementLabel of any
		// plate or any stiffener definition, and the hash set turns each row's check into a single
		// membership test.
		var assignedPlateReinforcements = _definitionsContext.Model.PlateDefinitions
			.Select(plate => plate.ReinforcementLabel)
			.Union(_definitionsContext.Model.StiffenerDefinitions.Select(stiffener => stiffener.ReinforcementLabel))
			.ToHashSet();

		foreach (var reinforcement in ItemsData)
		{
			reinforcement.IsAssigned = assignedPlateReinforcements.Contains(reinforcement.Label);
		}

		base.SetupAssignedStates();
	}

	protected override void SetupValidator()
	{
		_reinforcementValidator.TotalReinforcements = ItemsData;
		base.SetupValidator();
	}

	public override void OnWindowClosing()
	{
		_reinforcementValidator.TotalReinforcements = null;
		base.OnWindowClosing();
	}

	public override void OnPanelDeactivated()
	{
		base.OnPanelDeactivated();
		ReleaseResources();
	}

	public override void CommitChanges()
	{
		SyncItemsToProject();
	}

	/// <summary>
	/// The clone keeps the selected row's strength values but gets a new label and Guid, because
	/// the copy constructor would otherwise carry both over unchanged.
	/// </summary>
	protected override ReinforcementDefinitionModel CreateNewRow()
	{
		if (SelectedItem is not null)
		{
			return new ReinforcementDefinitionModel(SelectedItem) { Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(x => x.Label).ToList(), ReinforcementDefinition.LabelPrefix), Guid = IdHelpers.GenerateId() };
		}

		return CreateReinforcementDefinition();
	}

	protected override bool CanAddNewRow(object parameter)
	{
		// The limit excludes the current count: with a limit of 10, adding is allowed at 9 rows
		// and refused at 10.
		return ItemsData.Count < _wallLimits.ReinforcementDefinitions;
	}

	protected override bool IsSelectedItemAssigned()
	{
		return SelectedItem is not null && SelectedItem.IsAssigned;
	}

	private ReinforcementDefinitionModel CreateReinforcementDefinition()
	{
		var definition = new ReinforcementDefinitionModel(Services.DefaultDefinitions.CreateReinforcementDefinition());
		WallModelHelper.EnsureUniqueLabel(ItemsData, definition, ReinforcementDefinition.LabelPrefix);
		return definition;
	}
}
