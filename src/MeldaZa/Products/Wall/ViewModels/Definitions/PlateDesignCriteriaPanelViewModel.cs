/*
 * Drives the panel that edits plate design criteria definitions, reusing DefinitionViewModelBase
 * for list handling and adding a detail form view model that is created once the view is
 * initialized. The base reads the model's PlateDesignCriteriaDefinitions. Criteria referenced by
 * label from a plate definition are marked assigned, the validator holds the item list while the
 * window is open, and new rows are limited by the wall limits. Edits to the curtain settings
 * refresh the form, and error checking and clearing cover both this view model and the form. New
 * labels use the "PDC" prefix.
 */
using System;
using System.Linq;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Definitions.Forms;
using Telerik.Windows.Controls;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model.Validation.API;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class PlateDesignCriteriaPanelViewModel : DefinitionViewModelBase<PlateDesignCriteriaDefinitionModel, PlateDesignCriteriaPanelView2>, IPanelValidation
    {
        private readonly IDefinitionsContext definitionsContext;
        private readonly IWallLimits wallLimits;
        private readonly IPlateDesignCriteriaValidator validator;

        public PlateDesignCriteriaPanelViewModel(
            Lazy<PlateDesignCriteriaPanelView2> view,
            IServiceContainer services,
            IDefinitionsContext definitionsContext,
            IWallLimits wallLimits,
            IPlateDesignCriteriaValidator validator)
            : base(Strings.StringPlateDesignCriteria_CAMEL, view, services, definitionsContext)
        {
            this.definitionsContext = definitionsContext;
            this.wallLimits = wallLimits;
            this.validator = validator;
        }

        /// <summary>
        /// Null until OnViewInitialized runs; UpdateForm, CheckHasErrors and ClearErrors
        /// dereference it, so they depend on the view having been initialized first.
        /// </summary>
        public PlateDesignCriteriaFormViewModel FormViewModel { get; private set; }

        /// <inheritdoc />
        protected override Func<WallModel, IObservableCollection<PlateDesignCriteriaDefinitionModel>> ItemsSelector { get; } = model => model.PlateDesignCriteriaDefinitions;

        /// <inheritdoc />
        protected override string DefinitionIsUsedOrAssignedMessage => Strings
            .StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted.SingleBreak();

        /// <inheritdoc />
        public override void InitializeData()
        {
            this.PrepareItems();
            base.InitializeData();
        }

        /// <inheritdoc />
        protected override void OnViewInitialized(PlateDesignCriteriaPanelView2 view)
        {
            base.OnViewInitialized(view);
            // Built after the base handling, from this panel and its View.
            this.FormViewModel = new PlateDesignCriteriaFormViewModel(this, this.View);
        }

        /// <inheritdoc />
        protected override void SetupAssignedStates()
        {
            // Check if some instance of design criteria is used in a plate.
            var usedDesignCriteria = this.definitionsContext.Model.PlateDefinitions
                .Select(item => item.DesignCriteriaLabel)
                .Where(label => !string.IsNullOrEmpty(label))
                .ToHashSet();

            // Plates with a null or empty criteria label are skipped; a criteria definition is
            // assigned when its label appears among the remaining plates.
            foreach (var designCriteria in this.ItemsData)
            {
                designCriteria.IsAssigned = usedDesignCriteria.Contains(designCriteria.Label);
            }

            base.SetupAssignedStates();
        }

        /// <inheritdoc />
        protected override void SetupValidator()
        {
            // Gives the validator the current items so it validates each definition against the
            // full list.
            this.validator.TotalDefinitions = this.ItemsData;
            base.SetupValidator();
        }

        /// <inheritdoc />
        public override void OnWindowClosing()
        {
            // Drops the list handed over in SetupValidator once the window closes.
            this.validator.TotalDefinitions = null;
            base.OnWindowClosing();
        }

        /// <inheritdoc />
        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            this.ReleaseResources();
        }

        /// <inheritdoc />
        public override void CommitChanges()
        {
            this.SyncItemsToProject();
            base.CommitChanges();
        }

        /// <inheritdoc />
        protected override void UpdateForm()
        {
            // The form data is reloaded before the base update runs.
            this.FormViewModel.LoadData();
            base.UpdateForm();
        }

        /// <inheritdoc />
        protected override PlateDesignCriteriaDefinitionModel CreateNewRow()
        {
            // With a selection, the new row copies the selected criteria with a new Guid and the
            // next free "PDC" label; otherwise the defaults are used.
            if (this.SelectedItem != null)
            {
                return new PlateDesignCriteriaDefinitionModel(this.SelectedItem)
                {
                    Label = LabelSequencer.GetNextPrefixedCode(this.ItemsData.Select(item => item.Label).ToList(), "PDC"),
                    Guid = IdHelpers.GenerateId(),
                };
            }

            return this.GetDefaultDefinition();
        }

        /// <summary>
        /// Static, shared list of curtain choices with localized captions: One and Two.
        /// </summary>
        public static CustomObservableCollection<ComboItem<Courtains>> AvailableCourtains { get; }
          = new CustomObservableCollection<ComboItem<Courtains>>()
            {
                new ComboItem<Courtains>(Courtains.One, Strings.StringOneCurtain),
                new ComboItem<Courtains>(Courtains.Two, Strings.StringTwoCurtains),
            };

        /// <inheritdoc />
        protected override bool CanAddNewRow(object parameter) =>
            this.ItemsData.Count < this.wallLimits.PlateDesignCriteriaDefinitions;

        /// <inheritdoc />
        protected override bool IsSelectedItemAssigned() => this.SelectedItem != null && this.SelectedItem.IsAssigned;

        /// <inheritdoc />
        public override bool CheckHasErrors()
        {
            // Errors from the base, the form or this view model each count; any one of them makes
            // the panel report errors.
            return base.CheckHasErrors() || this.FormViewModel.HasErrors || this.HasErrors;
        }

        /// <inheritdoc />
        public override void ClearErrors()
        {
            base.ClearErrors();
            this.FormViewModel.ClearErrors();
        }

        /// <inheritdoc />
        protected override void OnItemChanged(CollectionItemChangedEventArgs args)
        {
            base.OnItemChanged(args);
            if (args.PropertyName == nameof(PlateDesignCriteriaDefinitionModel.Courtains))
            {
                // Choosing Courtains.Two forces AllowOneCourtainInThickWalls to false on the
                // selected item before the form refreshes.
                if (this.SelectedItem.Courtains == Courtains.Two)
                {
                    this.SelectedItem.AllowOneCourtainInThickWalls = false;
                }

                this.UpdateForm();
            }
            else if (args.PropertyName == nameof(PlateDesignCriteriaDefinitionModel.AllowOneCourtainInThickWalls) ||
                     args.PropertyName == nameof(PlateDesignCriteriaDefinitionModel.AllowMinimumRatioBelowCode))
            {
                // Changes to either Allow flag only refresh the form; other property changes get
                // only the base handling.
                this.UpdateForm();
            }
        }

        private PlateDesignCriteriaDefinitionModel GetDefaultDefinition()
        {
            var definition = new PlateDesignCriteriaDefinitionModel(this.Services.DefaultDefinitions.CreatePlateDesignCriteria());
            // Ensures the default definition's label does not clash with existing items, using the
            // "PDC" prefix.
            WallModelHelper.EnsureUniqueLabel(this.ItemsData, definition, "PDC");

            return definition;
        }
    }
}
