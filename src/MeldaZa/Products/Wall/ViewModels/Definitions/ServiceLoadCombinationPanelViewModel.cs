/*
 * Backs the editable grid of service load combinations, reading and writing the
 * ServiceLoadCombinations collection of the wall model. Adding, duplicating and removing rows run
 * through base-class hooks overridden here, and the add paths cap the count shared with the
 * ultimate combinations. RefreshView reloads rows, restores the multi-selection by Label and hands
 * the rows to the validator, which is cleared again on window close. When the load cases change
 * the grid columns, IsLoading stays true until two queued dispatcher callbacks finish, and add,
 * remove and generate stay disabled meanwhile.
 */
using LoadCaseSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class ServiceLoadCombinationPanelViewModel : DefinitionViewModelBase<LoadCombinationDefinitionModel, ILoadCombinationPanelView>, IProjectDataPanel, ICommitableData
    {
        /// <summary>
        /// True from a column rebuild in RefreshView until EnableInteraction runs; the add, remove
        /// and generate guards test it.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Supplies the TotalLoadCombinations cap that ExecuteAddNewRow enforces.
        /// </summary>
        private readonly IWallLimits _wallLimits;

        public ServiceLoadCombinationPanelViewModel(
            Lazy<ILoadCombinationPanelView> view, 
            IServiceContainer services,
            IWallLimits wallLimits, 
            ILoadCombinationValidator loadCombinationValidator,
            IDefinitionsContext definitionsContext,
            LoadsContext2 loadCasesContext) :
            base(Strings.StringServiceLoadCombinations_CAMEL, view, services, definitionsContext)
        {
            _wallLimits = wallLimits;
            _loadCombinationValidator = loadCombinationValidator;
            _definitionsContext = definitionsContext;
            _loadCasesContext = loadCasesContext;

            GenerateCombinationsCommand = new DelegateCommand(ExecuteGenerateCombinations, CanExecuteGenerateCombinations);
        }

        public bool IsLoading
        {
            get { return _isLoading; }

            set
            {
                if (_isLoading != value)
                {
                    RaisePropertyChanging(nameof(IsLoading));
                    _isLoading = value;
                    // Re-running OnViewReady re-evaluates the generate command, so its enabled
                    // state follows each change of IsLoading.
                    OnViewReady();
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        public DelegateCommand GenerateCombinationsCommand { get; }

        protected override Func<WallModel, IObservableCollection<LoadCombinationDefinitionModel>> ItemsSelector
        {
            // Picks which collection of the wall model this panel edits; the ultimate combinations
            // live in a separate collection.
            get { return m => m.ServiceLoadCombinations; }
        }

        /// <summary>
        /// Multi-row selection, separate from the single SelectedItem; remove and duplicate work on
        /// it.
        /// </summary>
        public RadObservableCollection<LoadCombinationDefinitionModel> SelectedItems { get; } = new RadObservableCollection<LoadCombinationDefinitionModel>();

        private readonly ILoadCombinationValidator _loadCombinationValidator;

        private readonly IDefinitionsContext _definitionsContext;

        private readonly LoadsContext2 _loadCasesContext;

        public override void InitializeData()
        {
            PrepareItems();
            base.InitializeData();
        }

        public override void OnWindowClosing()
        {
            // Drops the validator's reference to this panel's rows, which RefreshView set.
            _loadCombinationValidator.TotalLoadCombinations = null;
            base.OnWindowClosing();
        }

        protected override void OnViewReady()
        {
            GenerateCombinationsCommand.InvalidateCanExecute();
            base.OnViewReady();
        }

        protected override void ExecuteRemoveRow(object parameter)
        {
            // A single selection goes through the base removal; an empty selection does nothing.
            if (SelectedItems.Count == 1)
            {
                base.ExecuteRemoveRow(parameter);
                return;
            }
            if (SelectedItems.Count == 0)
            {
                return;
            }
            // Only selected rows still in ItemsData count, without duplicates; if every row is
            // selected, the first is kept so the grid never becomes empty.
            List<LoadCombinationDefinitionModel> itemsToRemove = SelectedItems.WhereInCurrentCollection(ItemsData).Distinct().ToList();
            if (itemsToRemove.Count == ItemsData.Count)
            {
                itemsToRemove.RemoveAt(0);
            }
            // The first removed row's index picks the next selection: removing B and C from
            // A,B,C,D leaves D at index 1, so D is selected; removing C and D leaves nothing at
            // index 2, so the last row, B, is selected.
            int index = ItemsData.IndexOf(itemsToRemove[0]);
            ItemsData.Remove(itemsToRemove);
            LoadCombinationDefinitionModel next = ItemsData.Where((c, i) => i == index).FirstOrDefault();
            if (ItemsData.Any())
            {
                SelectedItem = next ?? ItemsData.Last();
            }
            if (SelectedItem != null)
            {
                Grid.Focus();
                Grid.ScrollIntoView(SelectedItem);
            }
        }

        protected override void ExecuteAddNewRow(object parameter)
        {
            // Service and ultimate combinations share one cap, so both collections are counted.
            int numberOfServiceAndUltimateCombinationsBeforeInsertion = ItemsData.Count + _definitionsContext.Model.UltimateLoadCombinations.Count;
            int totalPossibleCombinations = _wallLimits.TotalLoadCombinations;
            if (ItemsData.Count + _definitionsContext.Model.UltimateLoadCombinations.Count >= totalPossibleCombinations)
            {
                ShowMaxCombinationsLimitMessage();
                return;
            }
            // With no selected row in ItemsData, a fresh row is added; otherwise each selected row
            // is duplicated.
            List<LoadCombinationDefinitionModel> itemsToDuplicate = SelectedItems.WhereInCurrentCollection(ItemsData).ToList();
            if (!itemsToDuplicate.Any())
            {
                base.ExecuteAddNewRow(parameter);
                return;
            }
            int duplicateCount = itemsToDuplicate.Count;
            // Duplication is all or nothing: with a cap of 50, 45 existing and 8 selected, 5 are
            // allowed, so the dialog reports 8 against 5 and no copy is added.
            if (totalPossibleCombinations != 0 && numberOfServiceAndUltimateCombinationsBeforeInsertion + duplicateCount > totalPossibleCombinations)
            {
                int allowedScratchCombinations = totalPossibleCombinations - numberOfServiceAndUltimateCombinationsBeforeInsertion;
                var window = Services.WindowLocator.GetOwnerWindow();
                if (allowedScratchCombinations <= 0)
                {
                    ShowMaxCombinationsLimitMessage();
                    return;
                }
                var messageBoxText = DialogService.PrepareMessage(
                    Strings.StringCannotAddMoreData.ToDisplayText(),
                    Strings.StringAttemptingToAdd0MoreCombinationsButOnly1MoreAreAllowed.FormatWith(duplicateCount, allowedScratchCombinations).ToDisplayText());

                Services.DialogService.ShowExt(window, WallGlobalInfo.ShortName, messageBoxText, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }
            foreach (LoadCombinationDefinitionModel itemToDuplicate in itemsToDuplicate)
            {
                // Each label is computed after the previous copy was added, so successive copies
                // get distinct labels; a new Guid keeps the copy apart from its source.
                LoadCombinationDefinitionModel newItem = new LoadCombinationDefinitionModel(itemToDuplicate)
                {
                    Label = LabelSequencer.GetNextPrefixedCode(
                        ItemsData.Select(x => x.Label).ToList(),
                        LoadCombinationDefinition.ServiceLabelPrefix),
                    Guid = IdHelpers.GenerateId()
                };
                // Drops validation errors carried over from the copied row.
                newItem.ClearErrors();
                ItemsData.Add(newItem);
            }
            // Selects the last copy added.
            SelectedItem = ItemsData.Last();
            ScrollRowIntoView(SelectedItem);
        }

        protected override LoadCombinationDefinitionModel CreateNewRow()
        {
            // With a selected row, the new row copies that row's coefficients; otherwise it gets
            // one coefficient per defined load case.
            if (SelectedItem != null)
            {
                return new LoadCombinationDefinitionModel(LabelSequencer.GetNextPrefixedCode(ItemsData.Select(x => x.Label).ToList(), LoadCombinationDefinition.ServiceLabelPrefix), SelectedItem.LoadCaseCoefficients.Select(m => new LoadCaseCoefficientModel(m)).ToList());
            }

            var loadCombinationDefinition = new LoadCombinationDefinitionModel(LabelSequencer.GetNextPrefixedCode(ItemsData.Select(x => x.Label).ToList(), LoadCombinationDefinition.ServiceLabelPrefix), new List<LoadCaseCoefficientModel>());
            foreach (LoadCaseDefinitionModel loadCaseDefinition in _definitionsContext.Model.LoadCaseDefinitions)
            {
                loadCombinationDefinition.AddLoadCaseDefinition(loadCaseDefinition);
            }

            return loadCombinationDefinition;
        }

        public override void RefreshView()
        {
            ResetItemsEvents(false);
            _loadCasesContext.ServiceLoadCombinationsVisited = true;
            // Columns are rebuilt only when the view reports the load cases changed; the base
            // RefreshView runs only on the other branch.
            if (View.CheckIfShouldUpdateColumns(_definitionsContext.Model.LoadCaseDefinitions))
            {
                IsLoading = true;
                // Labels are captured first because the reload replaces ItemsData, and rows are
                // matched back by Label rather than by reference.
                var dataGridSelectedItemLabels = SelectedItems.Select(m => m.Label).ToHashSet();
                ItemsData = null;
                View.UpdateColumns(_definitionsContext.Model.LoadCaseDefinitions);
                LoadItemsFromModel();

                // Restores selection
                SelectedItems.Clear();
                SelectedItems.AddRange(ItemsData.Where(m => dataGridSelectedItemLabels.Contains(m.Label)));

                // Re-enabling waits for two dispatcher posts: the window is invalidated first, and
                // only then is IsLoading cleared.
                LayoutHelper.BeginInvokeOnApplicationThread(InvalidateViewWindow);
            }
            else
            {
                var dataGridSelectedItemLabels = SelectedItems.Select(m => m.Label).ToHashSet();
                // SelectedItem is cleared before the reload, and the multi-selection is restored
                // from the captured labels.
                SelectedItem = null;
                LoadItemsFromModel();

                // Restores selection
                SelectedItems.Clear();
                SelectedItems.AddRange(ItemsData.Where(m => dataGridSelectedItemLabels.Contains(m.Label)));

                base.RefreshView();
            }
            
            // Falls back to the first row when no earlier selection survived the reload.
            EnsureSelection();
            // The validator then works on the rows shown in this grid.
            _loadCombinationValidator.TotalLoadCombinations = ItemsData;
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            // Resources are released after the base deactivation has run.
            ReleaseResources();
        }

        public override void CommitChanges()
        {
            SyncItemsToProject();
        }

        protected override bool CanAddNewRow(object parameter)
        {
            // The enabled state checks WallGlobalInfo.MaxNumberOfLoadCombinations, whereas
            // ExecuteAddNewRow checks the cap from _wallLimits.
            return ItemsData != null
                   && ItemsData.Count + _definitionsContext.Model.UltimateLoadCombinations.Count < WallGlobalInfo.MaxNumberOfLoadCombinations
                   && !IsLoading;
        }

        protected override bool CanRemoveRow(object parameter)
        {
            return base.CanRemoveRow(parameter) && !IsLoading;
        }

        private void ShowMaxCombinationsLimitMessage()
        {
            // The error text shows the global maximum, formatted into the second line.
            string maxCombinationsLimitMessage = Strings.StringCannotInsertAnyMoreLoadCombinations.ToDisplayText(true)
                                                 + Environment.NewLine
                                                 + Strings.String0LoadCombinationsServiceAndUltimateAlreadyDefined.FormatWith(WallGlobalInfo.MaxNumberOfLoadCombinations).ToDisplayText();
            Services.DialogService.Show(Services.WindowLocator.GetOwnerWindow(), maxCombinationsLimitMessage, WallGlobalInfo.ShortName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxOptions.None);
        }

        private bool CanExecuteGenerateCombinations(object arg)
        {
            // Generation is blocked only while a column rebuild is in progress.
            return !IsLoading;
        }

        private void ExecuteGenerateCombinations(object obj)
        {
            var items = ItemsData;
            try
            {
                var combinationsHelper = new LoadCombinationsHelper(Services, _definitionsContext);
                // The helper works on the grid's current rows; a selection is ensured only when it
                // reports true.
                if (combinationsHelper.GenerateLoadCombinations(items, false))
                {
                    EnsureSelection();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through the error handler with a generation message and
                // are not rethrown.
                Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringCouldNotGenerateCombinations.ToDisplayText(),
                    ex,
                    Services.ApplicationInfo.AppInfo());
            }
        }

        private void EnsureSelection()
        {
            // Acts only when nothing is selected and at least one row exists.
            if (!SelectedItems.Any() && ItemsData.Any())
            {
                SelectedItems.Add(ItemsData.First());
            }
        }

        private void InvalidateViewWindow()
        {
            // Invalidates the window that contains the grid, then queues clearing IsLoading as a
            // separate dispatcher step.
            Services.DialogService.InvalidateWindow(View.DefinitionGrid.ParentOfType<System.Windows.Window>());
            LayoutHelper.BeginInvokeOnApplicationThread(EnableInteraction);
        }

        private void EnableInteraction()
        {
            // Goes through the setter, so the commands re-evaluate and interaction resumes.
            IsLoading = false;
        }
    }
}
