/*
 * Drives the spring definitions panel on top of the shared definition editor, bound to the model's
 * SpringDefinitions list. Assignment state comes from the nodes' spring assignments, the
 * ISpringValidator works on the live rows from SetupValidator until OnWindowClosing, and the wall
 * limits cap the row count. Beyond the base validation, ValidateCustomErrors rejects the list when
 * any row fails DefinitionsHelper.IsZeroStiffness, selects that row and can show an error dialog.
 */
namespace MeldaZa.Products.Wall.ViewModels.Definitions;

using System;
using System.Linq;
using Core.API;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;
using Strings = CoreAssets.Localizer.Strings;

internal sealed class SpringPanelViewModel(
	Lazy<ISpringPanel> view,
	IServiceContainer services,
	IDefinitionsContext definitionsContext,
	IWallLimits wallLimits,
	ISpringValidator springValidator
)
	: DefinitionViewModelBase<SpringDefinitionModel, ISpringPanel>(Strings.StringSpring, view, services, definitionsContext), ISpringDefinitionPanel
{
	private readonly IDefinitionsContext _definitionsContext = definitionsContext;
	private readonly IWallLimits _wallLimits = wallLimits;
	private readonly ISpringValidator _springValidator = springValidator;

	protected override Func<WallModel, CoreAssets.GUI.Framework.Collections.IObservableCollection<SpringDefinitionModel>> ItemsSelector => model => model.SpringDefinitions;

	public override void InitializeData()
	{
		PrepareItems();
		base.InitializeData();
	}

	protected override void SetupAssignedStates()
	{
		// Collects the spring label assigned to each node and skips null or empty labels, so a
		// spring is marked assigned only if some node names it.
		var assignedSpringLabels = _definitionsContext.Model.Nodes
			.Select(node => node.Assignments.SpringLabel)
			.Where(l => !string.IsNullOrEmpty(l))
			.ToHashSet();

		foreach (var spring in ItemsData)
		{
			spring.IsAssigned = assignedSpringLabels.Contains(spring.Label);
		}

		base.SetupAssignedStates();
	}

	protected override void SetupValidator()
	{
		_springValidator.TotalSprings = ItemsData;
		base.SetupValidator();
	}

	public override void CommitChanges()
	{
		SyncItemsToProject();
	}

	public override void OnPanelDeactivated()
	{
		base.OnPanelDeactivated();
		ReleaseResources();
	}

	public override void OnWindowClosing()
	{
		_springValidator.TotalSprings = null;
		base.OnWindowClosing();
	}

	protected override SpringDefinitionModel CreateNewRow()
	{
		if (SelectedItem is not null)
		{
			// The copied label and Guid are replaced, so the clone gets the next free prefixed
			// label and its own id rather than the selected row's.
			return new SpringDefinitionModel(SelectedItem) { Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(x => x.Label).ToList(), SpringDefinition.LabelPrefix), Guid = IdHelpers.GenerateId() };
		}

		return CreateSpringDefinition();
	}

	protected override bool CanAddNewRow(object parameter)
	{
		// Adding stays enabled only while the count is below the limit: with a limit of 5, four
		// rows allow one more and five rows do not.
		return ItemsData.Count < _wallLimits.SpringDefinitions;
	}

	protected override bool IsSelectedItemAssigned()
	{
		return SelectedItem is not null && SelectedItem.IsAssigned;
	}

	public override bool ValidateCustomErrors(bool showErrors = true)
	{
		// Only the first failing row is selected and reported. When showErrors is false, that row
		// is still selected and false is still returned, and only the dialog is skipped.
		var invalidDefinition = ItemsData.FirstOrDefault(x => DefinitionsHelper.IsZeroStiffness(x));
		if (invalidDefinition is null)
		{
			return true;
		}

		SelectedItem = invalidDefinition;
		if (showErrors)
		{
			ShowInvalidDataError();
		}

		return false;
	}

	private void ShowInvalidDataError()
	{
		var owner = Services.WindowLocator.GetMainWindow();
		var message = DialogService.PrepareMessage(
			Strings.StringInvalidDataSpecified,
			Strings.StringSpringSMustHaveAtLeastOneDegreeOfFreedomWithANonZeroSpringConstant.AsExclamationTitle()
		);

		DialogService.Error(owner, message);
	}

	private SpringDefinitionModel CreateSpringDefinition()
	{
		var definition = new SpringDefinitionModel(Services.DefaultDefinitions.CreateSpringDefinition());
		WallModelHelper.EnsureUniqueLabel(ItemsData, definition, SpringDefinition.LabelPrefix);
		return definition;
	}
}
