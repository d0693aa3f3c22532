/*
 * Drives the stiffener definitions grid, whose rows are the project's StiffenerDefinitions
 * collection, and a companion form created once the view exists. The form is built in
 * OnViewInitialized, and UpdateForm, CheckHasErrors and ClearErrors all use it, so those need the
 * view initialised first. SetupValidator hands the shared validator the live row list and design
 * criteria; OnWindowClosing detaches them again. Row edits to the section type, flange projection
 * or any linked definition reload the form. Removal and final validation both enforce the rule
 * that the project keeps at least one round and one rectangular stiffener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CoreUtilities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Definitions.Forms;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MeldaZa.Products.Wall.ViewModels.Definitions {
	internal sealed class StiffenerPanelViewModel : DefinitionViewModelBase<StiffenerDefinitionModel, MeldaZa.Products.Wall.Views.Definitions.StiffenerPanelView2>, IProjectDataPanel, IPanelLifecycle {
		private readonly IWallLimits wallLimits;
		private readonly IStiffenerDefinitionValidator validator;

		public static CustomObservableCollection<ComboItem<StiffenerSectionType>> AvailableSectionTypes { get; } = new() {
			new ComboItem<StiffenerSectionType>(StiffenerSectionType.Rectangle, Strings.StringRectangle),
			new ComboItem<StiffenerSectionType>(StiffenerSectionType.Round, Strings.StringRound)
		};

		/// <summary>
		/// The left projection is shown with the "front" text and the right projection with the
		/// "back" text.
		/// </summary>
		public static CustomObservableCollection<ComboItem<StiffenerFlangeProjection>> AvailableFlangeProjections { get; } = new() {
			new ComboItem<StiffenerFlangeProjection>(StiffenerFlangeProjection.ToTheLeft, Strings.StringTotheFront),
			new ComboItem<StiffenerFlangeProjection>(StiffenerFlangeProjection.AtTheMiddle, Strings.StringAtTheMiddle),
			new ComboItem<StiffenerFlangeProjection>(StiffenerFlangeProjection.ToTheRight, Strings.StringToTheBack)
		};

		public IDefinitionsContext DefinitionsContext { get; }
		public StiffenerFormViewModel FormViewModel { get; private set; }

		public StiffenerPanelViewModel(Lazy<MeldaZa.Products.Wall.Views.Definitions.StiffenerPanelView2> view, EditorServices.IServiceContainer services, IDefinitionsContext definitionsContext, IWallLimits wallLimits, IStiffenerDefinitionValidator validator)
			: base(Strings.StringStiffeners, view, services, definitionsContext)
		{
			DefinitionsContext = definitionsContext;
			this.wallLimits = wallLimits;
			this.validator = validator;
		}

		protected override Func<WallModel, IObservableCollection<StiffenerDefinitionModel>> ItemsSelector { get; } =
			model => model.StiffenerDefinitions;

		protected override void OnViewInitialized(MeldaZa.Products.Wall.Views.Definitions.StiffenerPanelView2 view)
		{
			base.OnViewInitialized(view);

			// The form receives the project's design criteria list together with this panel and
			// its view.
			FormViewModel = new StiffenerFormViewModel(DefinitionsContext.Model.StiffenerDesignCriteriaDefinitions, this, View);
		}

		protected override void UpdateForm()
		{
			FormViewModel.LoadData();
		}

		/// <summary>
		/// With a row selected, the new row copies it, including its linked definitions, but gets a
		/// fresh Guid and the next prefixed label after the existing ones. Without a selection, it
		/// falls back to the default definition.
		/// </summary>
		protected override StiffenerDefinitionModel CreateNewRow()
		{
			if (SelectedItem != null) {
				return new StiffenerDefinitionModel((IStiffenerDefinitionItem)SelectedItem) {
					Guid = SchemaAndOptions.IdHelpers.GenerateId(),
					Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(item => item.Label).ToList(), StiffenerDefinition.LabelPrefix)
				};
			}

			return GetDefaultDefinition();
		}

		protected override void SetupValidator()
		{
			base.SetupValidator();

			// These references point at the live collections, so the validator sees later
			// additions and removals until OnWindowClosing sets them back to null.
			validator.TotalStiffenerDefinitions = ItemsData;
			validator.ToataStiffenerDesignCriterias = DefinitionsContext.Model.StiffenerDesignCriteriaDefinitions;
		}

		protected override void SetupAssignedStates()
		{
			// Assignment is matched by label, not by object identity. A definition counts as
			// assigned when any linear object's stiffener assignment carries its label.
			HashSet<string> assignedLabels = DefinitionsContext.Model.LinearObjects.Where(x => x.LinearObjectAssignments?.StiffenerDefinition != null)
				.Select(x => x.LinearObjectAssignments.StiffenerDefinition.Label).ToHashSet();

			foreach (StiffenerDefinitionModel stiffenerDefinition in ItemsData) {
				stiffenerDefinition.IsAssigned = assignedLabels.Contains(stiffenerDefinition.Label);
			}

			// The flags are set before the base call so it works with the current IsAssigned
			// values.
			base.SetupAssignedStates();
		}

		protected override bool CheckCanRemoveRowExt()
		{
			if (!base.CheckCanRemoveRowExt()) {
				return false;
			}

			// The removal is blocked if the selected row is the last Round one, or the last
			// Rectangle one. For example, with one Round row and one Rectangle row, neither can be
			// removed.
			if (SelectedItem != null) {
				if (SelectedItem.SectionType == StiffenerSectionType.Round) {
					if (!ItemsData.Any(item => item != SelectedItem && item.SectionType == StiffenerSectionType.Round)) {
						DialogService.Show(DialogService.ActiveWindow, Strings.StringCouldNotRemoveTheDefinitionBecauseAtLeastOneRoundStiffenerDefinitionIsRequired.SmartWordLineBreaks(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return false;
					}
				} else {
					if (!ItemsData.Any(item => item != SelectedItem && item.SectionType == StiffenerSectionType.Rectangle)) {
						DialogService.Show(DialogService.ActiveWindow, Strings.StringCouldNotRemoveTheDefinitionBecauseAtLeastOneRectangularStiffenerDefinitionIsRequired.SmartWordLineBreaks(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return false;
					}
				}

				return true;
			}
			// With no selection there is nothing to remove.
			return false;
		}

		public override void InitializeData()
		{
			// Items are prepared before the base initialisation runs.
			PrepareItems();
			base.InitializeData();
		}

		public override void OnWindowClosing()
		{
			validator.TotalStiffenerDefinitions = null;
			validator.ToataStiffenerDesignCriterias = null;
			base.OnWindowClosing();
		}

		public override void OnPanelDeactivated()
		{
			base.OnPanelDeactivated();
			ReleaseResources();
		}

		protected override bool IsSelectedItemAssigned()
		{
			return SelectedItem != null && SelectedItem.IsAssigned;
		}

		protected override bool CanAddNewRow(object parameter)
		{
			// A new row is allowed only while below the limit. With a limit of 10 and 10 rows,
			// this returns false.
			return ItemsData.Count < wallLimits.StiffenerDefinitions;
		}

		public override void CommitChanges()
		{
			SyncItemsToProject();
		}

		protected override void OnItemChanged(CollectionItemChangedEventArgs args)
		{
			base.OnItemChanged(args);

			// The whole row is validated, but only an error on DesignCriteriaLabel matters here.
			if (args.PropertyName == nameof(StiffenerDefinitionModel.StiffenerDesignCriteriaDefinition)) {
				StiffenerDefinitionModel stiffenerDefinition = (StiffenerDefinitionModel)args.Item;
				var vr = validator.Validate(stiffenerDefinition);
				var error = vr.Errors.FirstOrDefault(e => e.PropertyName == nameof(StiffenerDefinitionModel.DesignCriteriaLabel));

				if (error != null) {
					DialogService.Error(DialogService.ActiveWindow, error.ErrorMessage);

					// The reassignment is queued to run after this handler returns, rather than
					// re-entering the property inside its own change notification. It picks the
					// first criteria with Circular layout, which is null if none exists. That
					// assignment raises another change, which passes through this check again.
					LayoutHelper.BeginInvokeOnApplicationThread(() => {
						stiffenerDefinition.StiffenerDesignCriteriaDefinition =
							DefinitionsContext.Model.StiffenerDesignCriteriaDefinitions.FirstOrDefault(x => x.Layout == StiffenerReinforcementLayout.Circular);
					});
				}
			}

			// Design criteria changes fall into both branches, so the form reloads even when the
			// value is about to be replaced.
			if (args.PropertyName == nameof(StiffenerDefinitionModel.SectionType)
			    || args.PropertyName == nameof(StiffenerDefinitionModel.FlangeProjection)
			    || args.PropertyName == nameof(StiffenerDefinitionModel.ConcreteDefinition)
			    || args.PropertyName == nameof(StiffenerDefinitionModel.ReinforcementDefinition)
			    || args.PropertyName == nameof(StiffenerDefinitionModel.StiffenerDesignCriteriaDefinition)
			    || args.PropertyName == nameof(StiffenerDefinitionModel.StiffenerCrackingCoefficientDefinition)) {
				UpdateForm();
			}
		}

		public override bool CheckHasErrors()
		{
			// True when the base grid, the companion form, or this panel itself reports errors.
			return base.CheckHasErrors() || FormViewModel.HasErrors || HasErrors;
		}

		public override void ClearErrors()
		{
			base.ClearErrors();
			FormViewModel.ClearErrors();
		}

		public override bool ValidateCustomErrors(bool showErrors = true)
		{
			// These rules run on the project collection. Either a missing Round definition or a
			// missing non-Round definition fails here.
			if (!DefinitionsContext.Model.StiffenerDefinitions.Any(item => item.SectionType == StiffenerSectionType.Round)
			    || !DefinitionsContext.Model.StiffenerDefinitions.Any(item => item.SectionType != StiffenerSectionType.Round)) {
				if (showErrors) {
					string errorMessage = DialogService.PrepareMessage(Strings.StringInvalidDataSpecified.SmartWordLineBreaks(),
						Strings.StringAtLeastOneStiffenerDefinitionWithRoundSectionAndOneWithRectangularSectionMustBeAdded.SmartWordLineBreaks());
					DialogService.Error(DialogService.ActiveWindow, errorMessage);
				}

				return false;
			}

			// Each Round definition needs design criteria with a Circular layout. A null link
			// fails just like a wrong layout.
			if (DefinitionsContext.Model.StiffenerDefinitions.Any(item => item.SectionType == StiffenerSectionType.Round &&
			                                                        (item.StiffenerDesignCriteriaDefinition == null || item.StiffenerDesignCriteriaDefinition.Layout != StiffenerReinforcementLayout.Circular))) {
				if (showErrors) {
					string errorMessage = DialogService.PrepareMessage(Strings.StringInvalidDataSpecified.SmartWordLineBreaks(),
						Strings.StringStiffenerDefinitionsWithRoundSectionTypeMustHaveStiffenerDesignCriteriaWithCircularReinforcementLayoutAssigned.SmartWordLineBreaks());
					DialogService.Error(DialogService.ActiveWindow, errorMessage);
				}

				return false;
			}

			return base.ValidateCustomErrors();
		}

		protected override bool ShouldValidateValue(object validatedValue, GridViewCell cell)
		{
			string columnName = cell.Column.UniqueName;

			// The four linked definition columns, identified by column UniqueName matching the
			// property name, are left out of per-cell validation. Every other column follows the
			// base decision.
			return base.ShouldValidateValue(validatedValue, cell) && !string.Equals(columnName, nameof(StiffenerDefinitionModel.ConcreteDefinition)) &&
			       !string.Equals(columnName, nameof(StiffenerDefinitionModel.ReinforcementDefinition)) &&
			       !string.Equals(columnName, nameof(StiffenerDefinitionModel.StiffenerCrackingCoefficientDefinition)) &&
			       !string.Equals(columnName, nameof(StiffenerDefinitionModel.StiffenerDesignCriteriaDefinition));
		}

		private StiffenerDefinitionModel GetDefaultDefinition()
		{
			// Starts from the service's default stiffener definition. The label is then adjusted
			// so it does not clash with the existing rows under the stiffener prefix.
			var model = new StiffenerDefinitionModel(Services.DefaultDefinitions.CreateStiffenerDefinition());
			WallModelHelper.EnsureUniqueLabel(ItemsData, model, StiffenerDefinition.LabelPrefix);
			return model;
		}
	}
}
