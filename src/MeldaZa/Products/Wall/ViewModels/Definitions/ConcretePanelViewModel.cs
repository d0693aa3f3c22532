/*
 * Drives the editing panel for the wall model's concrete definitions, on top of a shared
 * definition base class that takes its rows from the model's ConcreteDefinitions collection. On
 * top of that base it marks which concretes are referenced by plate or stiffener definitions, caps
 * the row count from the wall limits, and creates new rows either by copying the selected row or
 * from project defaults. The concrete validator is handed the panel's item list during setup and
 * released when the window closes. Whenever strength or unit weight changes on an item, its
 * Young's modulus is recomputed from the project's unit system, design code and units.
 */
namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    using System;
    using System.Linq;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
    using MeldaZa.CoreAssets.GUI.Framework.Collections;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;
    using CollectionItemChangedEventArgs =
        MeldaZa.CoreAssets.GUI.Framework.Collections.CollectionItemChangedEventArgs;

    internal sealed class ConcretePanelViewModel : DefinitionViewModelBase<ConcreteDefinitionModel, MeldaZa.Products.Wall.Views.Definitions.ConcretePanelView2>,
        System.ComponentModel.INotifyPropertyChanged,
        WallInfrastructure.IViewHost<MeldaZa.Products.Wall.Views.Definitions.ConcretePanelView2>,
        MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel,
        IDefinitionPanel,
        IConcretePanel
    {
        private readonly IDefinitionsContext definitionsContext;
        private readonly IWallLimits definitionsLimits;
        private readonly MeldaZa.Products.Wall.Model.Validation.Core.ConcreteDefinitionValidator concreteValidator;

        public ConcretePanelViewModel(
            Lazy<MeldaZa.Products.Wall.Views.Definitions.ConcretePanelView2> view,
            EditorServices.IServiceContainer services,
            IDefinitionsContext definitionsContext,
            IWallLimits wallLimits,
            MeldaZa.Products.Wall.Model.Validation.Core.ConcreteDefinitionValidator concreteValidator)
            : base(Strings.StringConcrete, view, services, definitionsContext)
        {
            this.definitionsContext = definitionsContext;
            this.definitionsLimits = wallLimits;
            this.concreteValidator = concreteValidator;
        }

        protected override Func<WallModel, IObservableCollection<ConcreteDefinitionModel>> ItemsSelector => v => v.ConcreteDefinitions;

        protected override string DefinitionIsUsedOrAssignedMessage => MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.Localize(Strings.StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted);

        public override void InitializeData()
        {
            this.PrepareItems();
            base.InitializeData();
        }

        protected override void SetupAssignedStates()
        {
            // References are matched by label, not by object: a concrete counts as assigned when
            // any plate or stiffener with a non-null concrete carries its label as ConcreteLabel.
            var assignedConcreteDefinitions = this.definitionsContext.Model.PlateDefinitions
                .Where(v => v.ConcreteDefinition != null).Select(v => v.ConcreteLabel).ToHashSet();
            assignedConcreteDefinitions.UnionWith(this.definitionsContext.Model.StiffenerDefinitions
                .Where(v => v.ConcreteDefinition != null).Select(v => v.ConcreteLabel).ToHashSet());

            foreach (var concrete in this.ItemsData)
            {
                // These flags are what IsSelectedItemAssigned reads for the selected row.
                concrete.IsAssigned = assignedConcreteDefinitions.Contains(concrete.Label);
            }

            base.SetupAssignedStates();
        }

        protected override void SetupValidator()
        {
            // The validator gets the same collection the panel edits, so its checks see every
            // current row; OnWindowClosing sets it back to null.
            this.concreteValidator.TotalConcretes = this.ItemsData;

            base.SetupValidator();
        }

        public override void OnWindowClosing()
        {
            // Drops the validator's reference to this panel's rows once the window closes.
            this.concreteValidator.TotalConcretes = null;

            base.OnWindowClosing();
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            // Resources are released only after the base deactivation logic has run.
            this.ReleaseResources();
        }

        protected override bool CanAddNewRow(object parameter)
        {
            // The comparison is strict: with a limit of 10, a count of 9 still allows a new row,
            // while a count of 10 blocks it.
            return this.ItemsData.Count < this.definitionsLimits.ConcreteDefinitions;
        }

        protected override ConcreteDefinitionModel CreateNewRow()
        {
            if (this.SelectedItem != null)
            {
                // The copy constructor takes all values from the selected row, then gets a fresh
                // id and the next prefixed label computed from the existing labels, so it cannot
                // reuse the source's identity or label.
                return new ConcreteDefinitionModel(this.SelectedItem)
                {
                    Guid = SchemaAndOptions.IdHelpers.GenerateId(),
                    Label = CoreUtilities.LabelSequencer.GetNextPrefixedCode(this.ItemsData.Select(v => v.Label).ToList(), ConcreteDefinition.LabelPrefix),
                };
            }

            // With no selection, the new row is built from the project defaults instead.
            return this.AddDefaultDefinition();
        }

        protected override void OnItemChanged(CollectionItemChangedEventArgs args)
        {
            base.OnItemChanged(args);
            // Only these two inputs feed the modulus, so edits to any other property skip the
            // recalculation.
            if (args.PropertyName == nameof(ConcreteDefinitionModel.CompressiveStrength) ||
                args.PropertyName == nameof(ConcreteDefinitionModel.DensityAndUnitWeight))
            {
                // The changed item must be a ConcreteItem; any item of another type is left
                // unchanged.
                if (args.Item is MeldaZa.Products.Wall.Model.Validation.Core.ConcreteItem concrete)
                {
                    concrete.YoungModulus = this.GetYoungModulus(concrete.CompressiveStrength, concrete.DensityAndUnitWeight);
                }
            }
        }

        public override void CommitChanges()
        {
            // Only syncs the rows into the project; the base CommitChanges is not called.
            this.SyncItemsToProject();
        }

        protected override bool IsSelectedItemAssigned() => this.SelectedItem != null && this.SelectedItem.IsAssigned;

        /// <summary>
        /// Builds a new ElasticModulusCalculator on every call from the project's current unit
        /// system, design code, units and the concrete boundaries derived from a fresh report
        /// context, so changes to project settings are always picked up.
        /// </summary>
        private double GetYoungModulus(double fc, double unitWeight)
        {
            var unitSystem = this.Project.Model.ModelInfo.UnitSystem;
            var designCode = this.Project.Model.ModelInfo.DesignCode;
            var wallSettings = this.Project.Model.CreateReportContext();
            var concreteUnitsSettings = PlateDesign.DesignDefaults.CreateBoundaries(wallSettings).Concrete;
            var youngModulusHandler = new global::App.UnitDisplay.ElasticModulusCalculator(concreteUnitsSettings, unitSystem, designCode, this.Project.Model.Units);

            return youngModulusHandler.ComputeElasticModulus(fc, unitWeight);
        }

        private ConcreteDefinitionModel AddDefaultDefinition()
        {
            var defaultConcrete = new ConcreteDefinitionModel(this.Services.DefaultDefinitions.CreateConcreteDefinition());
            // OnItemChanged does not fire for a freshly created object, so the default row's
            // modulus is computed here directly.
            defaultConcrete.YoungModulus = this.GetYoungModulus(defaultConcrete.CompressiveStrength, defaultConcrete.DensityAndUnitWeight);

            // Adjusts the default's label against the existing rows using the concrete label
            // prefix.
            WallModelHelper.EnsureUniqueLabel(this.ItemsData, defaultConcrete, ConcreteDefinition.LabelPrefix);
            return defaultConcrete;
        }
    }
}
