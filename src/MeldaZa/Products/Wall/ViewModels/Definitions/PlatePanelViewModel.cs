/*
 * Drives the panel that lists and edits WallModel.PlateDefinitions, with the shared row handling
 * coming from DefinitionViewModelBase. The panel hands the plate validator the current items
 * during validator setup and clears that reference when the window closes. It caps added rows at
 * wallLimits.PlateDefinitions and marks each definition assigned when some shape's assignments
 * carry its label. New rows copy the selected row with a new Guid and the next prefixed label, or
 * start from the default plate definition when nothing is selected.
 */
using System;
using System.Linq;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class PlatePanelViewModel : DefinitionViewModelBase<PlateDefinitionModel, IPlatePanelView>, IProjectDataPanel, IPanelCommands2
    {
        private readonly IWallLimits wallLimits;

        private readonly IPlateValidator platesValidator;

        private readonly IDefinitionsContext definitionsContext;

        public PlatePanelViewModel(
            Lazy<IPlatePanelView> view,
            IServiceContainer services,
            IDefinitionsContext definitionsContext,
            IWallLimits wallLimits,
            IPlateValidator validator)
            : base(Strings.StringPlates, view, services, definitionsContext)
        {
            this.definitionsContext = definitionsContext;
            this.wallLimits = wallLimits;
            this.platesValidator = validator;
        }

        public IDefinitionsContext DefinitionsContext
        {
            get
            {
                return definitionsContext;
            }
        }

        protected override Func<WallModel, IObservableCollection<PlateDefinitionModel>> ItemsSelector
        {
            get
            {
                return p => p.PlateDefinitions;
            }
        }

        /// <summary>
        /// TotalPlates is set before base.SetupValidator runs; OnWindowClosing sets it back to
        /// null.
        /// </summary>
        protected override void SetupValidator()
        {
            platesValidator.TotalPlates = ItemsData;
            base.SetupValidator();
        }

        /// <summary>
        /// The object initializer runs after the copy constructor, so the copied Guid and label are
        /// overwritten. The new row gets a fresh id and the next label LabelSequencer derives from
        /// the current labels and PlateDefinition.LabelPrefix.
        /// </summary>
        protected override PlateDefinitionModel CreateNewRow()
        {
            if (SelectedItem != null)
            {
                return new PlateDefinitionModel(SelectedItem)
                {
                    Guid = IdHelpers.GenerateId(),
                    Label = LabelSequencer.GetNextPrefixedCode(
                        ItemsData.Select(i => i.Label).ToList(),
                        PlateDefinition.LabelPrefix)
                };
            }

            return CreateNewCopy();
        }

        public override void InitializeData()
        {
            PrepareItems();

            // Runs after PrepareItems fills ItemsData; an empty list leaves SelectedItem null.
            SelectedItem = ItemsData.FirstOrDefault();

            base.InitializeData();
        }

        public override void OnWindowClosing()
        {
            platesValidator.TotalPlates = null;

            base.OnWindowClosing();
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();

            // ReleaseResources runs only after the base deactivation has finished.
            ReleaseResources();
        }

        protected override bool CanAddNewRow(object parameter)
        {
            // For example, with a limit of 5 and 5 rows, 5 < 5 is false and adding is disabled.
            return ItemsData.Count < wallLimits.PlateDefinitions;
        }

        public override void CommitChanges()
        {
            var wallModel = Project.Model;

            SyncItemsToProject();
        }

        protected override bool IsSelectedItemAssigned()
        {
            // A null selection counts as not assigned.
            return SelectedItem != null && SelectedItem.IsAssigned;
        }

        protected override void SetupAssignedStates()
        {
            // Shapes without Assignments or without a PlateDefinition are skipped. The set holds
            // each remaining shape's PlateLabel, so matching is by label rather than by object,
            // and repeated labels collapse into one entry.
            var assignedPlateDefinitions = DefinitionsContext.Model.Shapes
                .Where(o => o.Assignments?.PlateDefinition != null)
                .Select(o => o.Assignments.PlateLabel)
                .ToHashSet();

            foreach (var definition in ItemsData)
            {
                definition.IsAssigned = assignedPlateDefinitions.Contains(definition.Label);
            }

            base.SetupAssignedStates();
        }

        protected override bool ShouldValidateValue(object validatedValue, Telerik.Windows.Controls.GridView.GridViewCell cell)
        {
            string column = cell.Column.UniqueName;
            // Cells in the four related-definition columns are never validated here, even when the
            // base rule would validate them.
            return base.ShouldValidateValue(validatedValue, cell)
                && !string.Equals(column, "ConcreteDefinition")
                && !string.Equals(column, "ReinforcementDefinition")
                && !string.Equals(column, "CrackingCoefficientDefinition")
                && !string.Equals(column, "DesignCriteriaDefinition");
        }

        private PlateDefinitionModel CreateNewCopy()
        {
            // Unlike the copy path in CreateNewRow, this label comes from the default definition
            // and is then adjusted by EnsureUniqueLabel against the existing rows.
            PlateDefinitionModel newPlateDefinition = new PlateDefinitionModel(Services.DefaultDefinitions.CreatePlateDefinition());
            definitionsContext.Model.ResolvePlateDefinition(newPlateDefinition, false);

            WallModelHelper.EnsureUniqueLabel(ItemsData, newPlateDefinition, PlateDefinition.LabelPrefix);
            return newPlateDefinition;
        }
    }
}
