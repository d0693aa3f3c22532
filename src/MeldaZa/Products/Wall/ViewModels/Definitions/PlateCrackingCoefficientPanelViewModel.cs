/*
 * Drives the panel that edits the wall model's plate cracking coefficient definitions, relying on
 * DefinitionViewModelBase for the list, selection and commit workflow. ItemsSelector points the
 * base at PlateCrackingCoefficientDefinitions, and InitializeData prepares those items before the
 * base initializes. Definitions whose label a plate references are marked assigned, and the panel
 * reports them through IsSelectedItemAssigned and the used-definition message. While the window is
 * open the validator holds the item list, and new rows are capped by the wall limits.
 * CommitChanges syncs the edited items to the project before the base commit.
 */
using System;
using System.Linq;
using CoreUtilities;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using Telerik.Windows.Controls;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model.Validation.API;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class PlateCrackingCoefficientPanelViewModel
        : DefinitionViewModelBase<PlateCrackingCoefficientDefinitionModel, PlateCrackingCoefficientView>, IPanelCommands
    {
        private readonly IDefinitionsContext definitionsContext;
        private readonly IWallLimits wallLimits;
        private readonly IPlateCrackingCoefficientValidator validator;

        public PlateCrackingCoefficientPanelViewModel(
            Lazy<PlateCrackingCoefficientView> view,
            IDefinitionsContext definitionsContext,
            IServiceContainer services,
            IWallLimits wallLimits,
            IPlateCrackingCoefficientValidator validator)
            : base(Strings.StringPlateCrackingCoefficient_CAMEL, view, services, definitionsContext)
        {
            this.definitionsContext = definitionsContext;
            this.wallLimits = wallLimits;
            this.validator = validator;
        }

        /// <inheritdoc />
        protected override Func<WallModel, IObservableCollection<PlateCrackingCoefficientDefinitionModel>>
            ItemsSelector => model => model.PlateCrackingCoefficientDefinitions;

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
        protected override void SetupAssignedStates()
        {
            // Check if some instance of cracking coefficients is used in a plate.
            var usedMaterials = this.definitionsContext.Model.PlateDefinitions
                .Where(plateDefinition => plateDefinition.CrackingCoefficientDefinition != null)
                .Select(plateDefinition => plateDefinition.CrackingCoefficientsLabel)
                .ToHashSet();

            // A definition counts as assigned when its label matches the CrackingCoefficientsLabel
            // of a plate whose CrackingCoefficientDefinition is set; matching is by label, not by
            // Guid.
            foreach (var definition in this.ItemsData)
            {
                definition.IsAssigned = usedMaterials.Contains(definition.Label);
            }

            base.SetupAssignedStates();
        }

        /// <inheritdoc />
        protected override void SetupValidator()
        {
            // Gives the validator the whole current item list before the base sets up validation,
            // so each row is checked against the panel's items.
            this.validator.TotalLookups = this.ItemsData;
            base.SetupValidator();
        }

        /// <inheritdoc />
        public override void OnWindowClosing()
        {
            // Clears the reference set in SetupValidator so the validator no longer holds this
            // panel's items after the window closes.
            this.validator.TotalLookups = null;
            base.OnWindowClosing();
        }

        /// <inheritdoc />
        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            // Resources are released only after the base deactivation has run.
            this.ReleaseResources();
        }

        /// <inheritdoc />
        protected override bool CanAddNewRow(object parameter)
        {
            // Adding is allowed only while the count is below the limit; for example, with a limit
            // of 10 and 10 rows, a new row cannot be added.
            return this.ItemsData.Count < this.wallLimits.PlateCrackingCoefficientDefinitions;
        }

        /// <inheritdoc />
        protected override PlateCrackingCoefficientDefinitionModel CreateNewRow()
        {
            // With a selection, the new row copies the selected coefficients but gets a new Guid
            // and the next free label after the definition prefix. Without a selection, the
            // default definition is used.
            if (this.SelectedItem != null)
            {
                return new PlateCrackingCoefficientDefinitionModel(this.SelectedItem)
                {
                    Guid = IdHelpers.GenerateId(),
                    Label = LabelSequencer.GetNextPrefixedCode(this.ItemsData.Select(item => item.Label).ToList(), PlateCrackingCoefficientDefinition.LabelPrefix)
                };
            }

            return this.GetDefaultDefinition();
        }

        /// <inheritdoc />
        public override void CommitChanges()
        {
            // Items are synced to the project before the base commit runs.
            this.SyncItemsToProject();
            base.CommitChanges();
        }

        /// <inheritdoc />
        protected override bool IsSelectedItemAssigned() => this.SelectedItem != null && this.SelectedItem.IsAssigned;

        private PlateCrackingCoefficientDefinitionModel GetDefaultDefinition()
        {
            // Starts from the default coefficients supplied by the services, then adjusts the
            // label against the existing items using the definition prefix.
            var definition = new PlateCrackingCoefficientDefinitionModel(this.Services.DefaultDefinitions.CreatePlateCrackingCoefficient());
            WallModelHelper.EnsureUniqueLabel(this.ItemsData, definition, PlateCrackingCoefficientDefinition.LabelPrefix);

            return definition;
        }
    }
}
