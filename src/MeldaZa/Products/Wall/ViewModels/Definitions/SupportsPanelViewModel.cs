/*
 * Edits the project's list of support definitions, taken from WallModel.SupportDefinitions through
 * ItemsSelector. While the window is open, the validator's TotalSupports points at this panel's
 * rows; it is set in SetupValidator and cleared on closing. A row is marked assigned when any node
 * or linear object references its label. New rows either copy the selected row or start from the
 * service defaults, get a unique "Sup" label, and are capped by the wall limits. Custom validation
 * rejects rows with no restraint, and CommitChanges syncs the rows back to the project.
 */
using EditorServices;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using MeldaZa.Products.Wall.Views.Definitions;
using CoreUtilities;
using System;
using System.Linq;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System.Windows;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class SupportsPanelViewModel : DefinitionViewModelBase<SupportDefinitionModel, ISupportsPanelView>, IProjectDataPanel, IDefinitionPanel, ISupportsPanel
    {
        private readonly IDefinitionsContext _definitionsContext;
        private readonly IWallLimits _wallLimits;
        private readonly ViewModelKind _supportValidator;

        public SupportsPanelViewModel(Lazy<ISupportsPanelView> view, IServiceContainer services, IDefinitionsContext definitionsContext, IWallLimits wallLimits, ViewModelKind supportValidator) : base(Strings.StringSupports, view, services, definitionsContext)
        {
            _definitionsContext = definitionsContext;
            _wallLimits = wallLimits;
            _supportValidator = supportValidator;
        }

        protected override Func<WallModel, IObservableCollection<SupportDefinitionModel>> ItemsSelector => w => w.SupportDefinitions;

        public override void InitializeData()
        {
            PrepareItems();
            base.InitializeData();
        }

        public override void OnWindowClosing()
        {
            // Drops the validator's reference to this panel's rows once the window closes;
            // SetupValidator sets it again on the next setup.
            _supportValidator.TotalSupports = null;
            base.OnWindowClosing();
        }

        protected override void SetupValidator()
        {
            // Set before the base setup runs, so the validator already sees the current rows when
            // that setup happens.
            _supportValidator.TotalSupports = ItemsData;
            base.SetupValidator();
        }

        protected override void SetupAssignedStates()
        {
            // Union also removes duplicate labels, and null or empty labels are dropped so that
            // unlabelled nodes or objects mark nothing. Example: nodes use "Sup1" and a linear
            // object uses "Sup3", so rows Sup1 and Sup3 become assigned and Sup2 does not.
            var reservedLabels = _definitionsContext.Model.Nodes.Select(n => n.Assignments.SupportLabel)
                                                    .Union(_definitionsContext.Model.LinearObjects.Select(l=>l.LinearObjectAssignments.SupportLabel))
                                                    .Where(l => !string.IsNullOrEmpty(l))
                                                    .ToHashSet();
            // Every row is reset, so a row whose label is no longer referenced goes back to
            // unassigned.
            foreach (var item in ItemsData)
                item.IsAssigned = reservedLabels.Contains(item.Label);

            base.SetupAssignedStates();
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            ReleaseResources();
        }

        public override void CommitChanges()
        {
            // Commit only pushes the rows to the project; it runs no validation itself.
            SyncItemsToProject();

        }

        protected override SupportDefinitionModel CreateNewRow()
        {
            // Copying the selected row carries its six flags over. The label is then replaced with
            // the next "Sup" code from the existing labels, and the Guid is regenerated, because
            // the copy constructor keeps the source Guid.
            if (SelectedItem != null)
            {
                return new SupportDefinitionModel(SelectedItem)
                {
                    Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(r => r.Label).ToList(), "Sup"),
                    Guid = IdHelpers.GenerateId()
                };
            }
            else
                return CreateNewRowWithDefaults();
        }

        private SupportDefinitionModel CreateNewRowWithDefaults()
        {
            SupportDefinitionModel newSupport = new SupportDefinitionModel(Services.DefaultDefinitions.CreateSupportDefinition());
            // The default definition's label may clash with an existing row, so it is made unique
            // with the "Sup" prefix.
            WallModelHelper.EnsureUniqueLabel(ItemsData, newSupport, "Sup");
            return newSupport;
        }

        protected override bool CanAddNewRow(object parameter)
        {
            // The strict comparison means that with a limit of 10, adding is allowed at 9 rows and
            // disabled at 10.
            return ItemsData.Count < _wallLimits.SupportDefinitions;
        }

        /// <summary>
        /// With no selection, this reports false.
        /// </summary>
        protected override bool IsSelectedItemAssigned() => SelectedItem != null && SelectedItem.IsAssigned;

        private void ShowErrorMessage()
        {
            Window window = Services.WindowLocator.GetOwnerWindow();

            string message = DialogService.PrepareMessage(Strings.StringInvalidDataSpecified, Strings.StringSupportsMustHaveAtLeastOneDegreeOfFreedomRestricted.RelaceMDashes());
            DialogService.Error(window, message);
        }

        public override bool ValidateCustomErrors(bool showErrors = true)
        {
            // Only the first row without restraint is found, selected and reported, even if
            // several rows fail.
            var errorItem = ItemsData.FirstOrDefault(item => DefinitionsHelper.HasNoRestraint(item));

            if (errorItem == null)
                return true;

            // The selection moves to the offending row even when showErrors is false.
            SelectedItem = errorItem;

            if (showErrors)
                ShowErrorMessage();

            return false;
        }
    }
}
