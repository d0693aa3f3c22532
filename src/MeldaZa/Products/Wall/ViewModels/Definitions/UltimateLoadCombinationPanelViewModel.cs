/*
 * View model for the grid that edits a wall's ultimate load combinations, taken from
 * WallModel.UltimateLoadCombinations. The number of ultimate combinations plus service
 * combinations is capped by one shared wall limit, which CanAddNewRow and ExecuteAddNewRow both
 * check. The grid's multi-selection in SelectedItems drives copying on add and bulk removal.
 * RefreshView reloads the rows, rebuilds the grid columns while IsLoading is set when the load
 * case definitions require it, restores the selection by label and hands the rows to the
 * validator. OnWindowClosing takes the rows back from the validator.
 */
#nullable enable

using System;
using LoadCaseSelection;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CoreUtilities;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using MeldaZa.Products.Wall.Views.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class UltimateLoadCombinationPanelViewModel : DefinitionViewModelBase<LoadCombinationDefinitionModel, IDefinitionView2>,
        IProjectDataPanel, IDefinitionPanel, IUltimateLoadCombinationPanel
    {
        private bool _isLoading;
        private readonly IWallLimits _wallLimits;
        private readonly ILoadCombinationValidator _loadCombinationValidator;
        private readonly IDefinitionsContext _definitionsContext;
        private readonly LoadsContext2 _loadCasesContext;

        public UltimateLoadCombinationPanelViewModel(Lazy<IDefinitionView2> view,
                                                     IServiceContainer services,
                                                     IWallLimits wallLimits,
                                                     ILoadCombinationValidator loadCombinationValidator,
                                                     IDefinitionsContext definitionsContext,
                                                     LoadsContext2 loadCasesContext)
            : base(Strings.StringServiceLoadCombinations_CAMEL, view, services, definitionsContext)
        {
            _wallLimits = wallLimits;
            _loadCombinationValidator = loadCombinationValidator;
            _definitionsContext = definitionsContext;
            _loadCasesContext = loadCasesContext;
            GenerateCombinationsCommand = new DelegateCommand(GenerateALlCombinationsExecute, GenerateAllCombinationsCanExecute);
        }

        public bool IsLoading
        {
            get => _isLoading;
            // Changing the flag also re-evaluates the generate command through OnViewReady,
            // because that command is disabled while loading.
            set
            {
                if (_isLoading != value)
                {
                    RaisePropertyChanging(nameof(IsLoading));
                    _isLoading = value;
                    OnViewReady();
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        public DelegateCommand GenerateCombinationsCommand { get; }

        protected override Func<WallModel, IObservableCollection<LoadCombinationDefinitionModel>> ItemsSelector { get; } =
            wall => wall.UltimateLoadCombinations;

        public RadObservableCollection<LoadCombinationDefinitionModel> SelectedItems { get; } = new RadObservableCollection<LoadCombinationDefinitionModel>();

        public override void InitializeData()
        {
            PrepareItems();
            base.InitializeData();
        }

        public override void OnWindowClosing()
        {
            // Releases the row collection that RefreshView handed to the validator.
            _loadCombinationValidator.TotalLoadCombinations = null;
            base.OnWindowClosing();
        }

        protected override void OnViewReady()
        {
            GenerateCombinationsCommand.InvalidateCanExecute();
            base.OnViewReady();
        }

        protected override void ExecuteRemoveRow(object? parameter)
        {
            // A single selection uses the base removal; the bulk path below handles two or more
            // rows.
            if (SelectedItems.Count == 1)
            {
                base.ExecuteRemoveRow(parameter);
                return;
            }

            if (SelectedItems.Count > 0)
            {
                var itemsToRemove = SelectedItems.OrderByReferenceSequence(ItemsData).Distinct().ToList();
                // If every row is selected, the first one is kept, so the grid never becomes
                // empty. With three rows all selected, only rows two and three are removed.
                if (itemsToRemove.Count == ItemsData.Count)
                {
                    itemsToRemove.RemoveAt(0);
                }

                // The first entry of the ordered list gives the position to select after removal.
                var lowestIndex = ItemsData.IndexOf(itemsToRemove[0]);
                ItemsData.Remove(itemsToRemove, null, false);

                // The row that moves into the removed position becomes selected. Removing B and C
                // from A, B, C, D selects D, now at index 1. If nothing is left at that index, the
                // last row is selected instead.
                var nextItem = ItemsData.Where((row, index) => index == lowestIndex)
                                        .FirstOrDefault();
                if (ItemsData.Any())
                {
                    SelectedItem = nextItem ?? ItemsData.Last();
                }

                if (SelectedItem != null)
                {
                    Grid.Focus();
                    Grid.ScrollIntoView(SelectedItem);
                }
            }
        }

        protected override void ExecuteAddNewRow(object? parameter)
        {
            var definitionsCount = ItemsData.Count + _definitionsContext.Model.ServiceLoadCombinations.Count;
            var maximumItems = _wallLimits.TotalLoadCombinations;
            // The limit covers ultimate and service combinations together. With a limit of 100, 60
            // service rows and 40 ultimate rows, no row can be added.
            if (ItemsData.Count + _definitionsContext.Model.ServiceLoadCombinations.Count >= maximumItems)
            {
                ShowWarningMessageForMaximumLC();
                return;
            }

            var selectedLoadCombinationsDefinition = SelectedItems.OrderByReferenceSequence(ItemsData)
                                                                  .ToList();
            // With nothing selected, the base adds one row built by CreateNewRow.
            if (!selectedLoadCombinationsDefinition.Any())
            {
                base.ExecuteAddNewRow(parameter);
                return;
            }

            var selectedLoadCombinationsDefinitionsCount = selectedLoadCombinationsDefinition.Count;
            // When copying the selection would pass the limit, nothing is added and the user sees
            // how many copies were requested and how many are still allowed. For example, with a
            // limit of 10, 7 existing rows and 5 selected, the message reports 5 requested and 3
            // allowed.
            if (maximumItems != 0 && definitionsCount + selectedLoadCombinationsDefinitionsCount > maximumItems)
            {
                var remainingAdd = maximumItems - definitionsCount;
                Window owner = Services.WindowLocator.GetOwnerWindow();
                if (remainingAdd <= 0)
                {
                    ShowWarningMessageForMaximumLC();
                    return;
                }

                var message = DialogService.PrepareMessage(Strings.StringCannotAddMoreData.Localize(), Strings
                                                               .StringAttemptingToAdd0MoreCombinationsButOnly1MoreAreAllowed
                                                               .FormatWith(selectedLoadCombinationsDefinitionsCount, remainingAdd).Localize());

                Services.DialogService.ShowExt(owner, WallGlobalInfo.ShortName, message, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            foreach (var loadCombinationDefinitionEntity in selectedLoadCombinationsDefinition)
            {
                // Each copy keeps the source row's data but gets a fresh Guid and the next free
                // label with the ultimate prefix. The labels are read from ItemsData on each pass,
                // so copies added in the same loop get consecutive labels.
                var newRow = new LoadCombinationDefinitionModel(other: loadCombinationDefinitionEntity)
                {
                    Label = LabelSequencer.GetNextPrefixedCode(ItemsData.Select(row => row.Label)
                                                                        .ToList(),
                                                               LoadCombinationDefinition.UltimateLabelPrefix),
                    Guid = IdHelpers.GenerateId()
                };

                newRow.ClearErrors();
                ItemsData.Add(newRow);
            }

            SelectedItem = ItemsData.Last();
            ScrollRowIntoView(SelectedItem);
        }

        protected override LoadCombinationDefinitionModel CreateNewRow()
        {
            if (SelectedItem != null)
            {
                // With a row selected, the new row copies that row's coefficients one by one
                // instead of sharing them.
                return new LoadCombinationDefinitionModel(label: LabelSequencer.GetNextPrefixedCode(ItemsData.Select(row => row.Label)
                                                                                                             .ToList(),
                                                                                                    LoadCombinationDefinition.UltimateLabelPrefix),
                                                          loadCaseCoefficients: SelectedItem.LoadCaseCoefficients
                                                                                            .Select(c => new LoadCaseCoefficientModel(other: c))
                                                                                            .ToList());
            }

            //Create a default
            var newRow = new LoadCombinationDefinitionModel(label: LabelSequencer.GetNextPrefixedCode(ItemsData.Select(row => row.Label)
                                                                                                               .ToList(),
                                                                                                      LoadCombinationDefinition.UltimateLabelPrefix),
                                                            loadCaseCoefficients: new List<LoadCaseCoefficientModel>());
            //Get all load cases defined
            foreach (LoadCaseDefinitionModel loadCaseDefinitionModel in _definitionsContext.Model.LoadCaseDefinitions)
            {
                // Without a selection, the default row gets one coefficient entry per load case
                // definition in the project.
                newRow.AddLoadCaseDefinition(loadCaseDefinitionModel);
            }

            return newRow;
        }

        public override void RefreshView()
        {
            // Item events are reset before the rows are reloaded. ResetItemsEvents is called with
            // false.
            ResetItemsEvents(false);
            _loadCasesContext.UltimateLoadCombinationsVisited = true;
            if (View.CheckIfShouldUpdateColumns(_definitionsContext.Model.LoadCaseDefinitions))
            {
                // When the load case definitions call for new columns, the collection is cleared
                // before the columns are rebuilt, and IsLoading blocks adding, removing and
                // generating until the deferred reset in IsLoadingSetToFalse runs.
                IsLoading = true;
                var previouslySelectedDefinitionLabels = SelectedItems.Select(item => item.Label)
                                                                      .ToHashSet();
                ItemsData = null;
                View.UpdateColumns(_definitionsContext.Model.LoadCaseDefinitions);
                LoadItemsFromModel();
                SelectedItems.Clear();
                // Selection is restored by matching Label rather than by reference, so rows with
                // the same label are selected again after the reload.
                SelectedItems.AddRange(ItemsData.Where(item => previouslySelectedDefinitionLabels.Contains(item.Label)));

                LayoutHelper.BeginInvokeOnApplicationThread(IsLoadingSetToFalse);
            }
            else
            {
                var previouslySelectedDefinitionLabels = SelectedItems.Select(x => x.Label)
                                                                      .ToHashSet();

                SelectedItem = null;
                LoadItemsFromModel();
                SelectedItems.Clear();
                SelectedItems.AddRange(ItemsData.Where(item => previouslySelectedDefinitionLabels.Contains(item.Label)));

                base.RefreshView();
            }

            // Guarantees a non-empty selection whenever rows exist.
            GenerateCombinationsFirstTime();
            // The validator is given the live row collection so it can check the combined total.
            _loadCombinationValidator.TotalLoadCombinations = ItemsData;
        }

        public override void CommitChanges()
        {
            // Only syncs the rows to the project; base.CommitChanges is not called.
            SyncItemsToProject();
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();

            ReleaseResources();
        }

        protected override bool CanAddNewRow(object? parameter) =>
            ItemsData != null && (ItemsData.Count + _definitionsContext.Model.ServiceLoadCombinations.Count) < _wallLimits.TotalLoadCombinations && !IsLoading;

        protected override bool CanRemoveRow(object? parameter) => base.CanRemoveRow(parameter) && !IsLoading;

        private void ShowWarningMessageForMaximumLC()
        {
            // The message states the shared limit for service and ultimate combinations together.
            var warningMessage = $"{Strings.StringCannotInsertAnyMoreLoadCombinations.Localize(true)}{Environment.NewLine}" +
                                 Strings.String0LoadCombinationsServiceAndUltimateAlreadyDefined.FormatWith(_wallLimits.TotalLoadCombinations).Localize();
            Services.DialogService.Show(Services.WindowLocator.GetOwnerWindow(), warningMessage,
                                        WallGlobalInfo.ShortName,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand,
                                        MessageBoxResult.OK,
                                        MessageBoxOptions.None);
        }

        #region Generate All Combinations

        private bool GenerateAllCombinationsCanExecute(object obj)
        {
            return !IsLoading;
        }

        private void GenerateALlCombinationsExecute(object obj)
        {
            var combinations = ItemsData;
            try
            {
                var helper = new LoadCombinationsHelper(Services, _definitionsContext);
                // Combinations are generated directly into the grid's own collection. Only when
                // the helper reports success is the selection fixed up.
                if (helper.GenerateLoadCombinations(combinations, true))
                {
                    GenerateCombinationsFirstTime();
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported through the error handler instead of escaping the
                // command.
                Services.ErrorsHandler
                        .HandleUnexpectedException(Strings.StringCouldNotGenerateCombinations.Localize(), ex,
                                                   Services.ApplicationInfo.AppInfo());
            }
        }

        private void GenerateCombinationsFirstTime()
        {
            // Selects the first row only when nothing is selected and at least one row exists.
            if (!SelectedItems.Any() && ItemsData.Any())
            {
                SelectedItems.Add(ItemsData.First());
            }
        }

        private void IsLoadingSetToFalse()
        {
            var ownerWindow = Telerik.Windows.Controls.ParentOfTypeExtensions.ParentOfType<Window>(View.DefinitionGrid);
            // The owner window is invalidated first. IsLoading is cleared in a second, later
            // dispatch, so the rebuilt grid is redrawn before adding, removing and generating are
            // enabled again.
            Services.DialogService.InvalidateWindow(ownerWindow);
            LayoutHelper.BeginInvokeOnApplicationThread(() => { IsLoading = false; });
        }

        #endregion
    }
}
