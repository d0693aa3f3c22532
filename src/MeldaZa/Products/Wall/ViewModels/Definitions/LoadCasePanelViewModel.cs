/*
 * Backs the load case definitions grid: it lists the model's load cases, keeps each row's
 * IsAssigned flag in step with the load assignments on nodes, shapes and linear objects, and adds,
 * copies and deletes rows within the wall limit. AddRow gives a new row a zero coefficient in
 * every service and ultimate load combination. ReIndex deletes a row's coefficients, moves the
 * codes of later rows down to close the gap and rekeys the assignments. Changes to the set of load
 * cases or to a load case type are announced through the loads context. The validator sees the
 * live row list from SetupValidator until OnWindowClosing sets it back to null.
 */
using LoadCaseSelection;
using FluentValidation;

using SimpleInjector;
using SimpleInjector.Lifestyles;

using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.ViewModels.Core.API;

using CoreUtilities;
using Helpers;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using MeldaZa.Products.Wall.Views.Definitions;
using WallInfrastructure;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal sealed class LoadCasePanelViewModel :
        DefinitionViewModelBase<LoadCaseDefinitionModel,
            DefinitionEditorArgs>, INotifyPropertyChanged, IViewHost<DefinitionEditorArgs>, IProjectDataPanel, IDefinitionPanel, IDefinitionViewModel
    {
        private readonly                          IDefinitionsContext                           _definitionsContext;
        /// <summary>
        /// Receives NotifyLoadCasesChanged whenever rows are added, removed, recoded or change
        /// type.
        /// </summary>
        private readonly                          LoadsContext2                                 _loadsContext;
        /// <summary>
        /// Supplies LoadCases, the highest row count that adding rows may reach.
        /// </summary>
        private readonly IWallLimits              _wallLimits;
        /// <summary>
        /// Holds a reference to ItemsData through TotalLoadCases while the window is open.
        /// </summary>
        private readonly                          ILoadCaseValidator                            _validator;
        private readonly                          DelegateCommand                               _refreshAssignedStatusCommand;
        /// <summary>
        /// One combo entry per LoadCaseType value, built once in the constructor.
        /// </summary>
        private readonly                          RadObservableCollection<ComboItem<LoadCaseType>>                            _loadCaseTypes;
        private readonly                          Func<WallModel, IObservableCollection<LoadCaseDefinitionModel>> _itemsSelector;
        /// <summary>
        /// Rows picked in the grid; remove and copy act on these and ignore any that are no longer
        /// in ItemsData.
        /// </summary>
        private RadObservableCollection<LoadCaseDefinitionModel> _selectedItems;

        public LoadCasePanelViewModel(
            Lazy<DefinitionEditorArgs> view,
            EditorServices.IServiceContainer services,
            IWallLimits wallLimits,
            ILoadCaseValidator validator,
            IDefinitionsContext definitionsContext,
            LoadsContext2 loadsContext) :
            base(Strings.StringLoadCases_CAMEL, view, services, definitionsContext)
        {
            _definitionsContext = definitionsContext;
            _loadsContext = loadsContext;
            _wallLimits = wallLimits;
            _validator = validator;
            // Lets the view ask for the IsAssigned flags to be recomputed; the command parameter
            // is ignored.
            _refreshAssignedStatusCommand = new DelegateCommand(OnAssignmentsChanged);
            // Takes the enum values in their declared order and pairs each with its display label
            // from EnumHelpers.
            _loadCaseTypes = new RadObservableCollection<ComboItem<LoadCaseType>>(Enum.GetValues(typeof(LoadCaseType)).Cast<LoadCaseType>()
                .Select(type => new ComboItem<LoadCaseType>(type, EnumHelpers.GetLoadCaseTypeLabel(type))));
            // Points the base class at the model's LoadCaseDefinitions collection as the source of
            // the rows.
            _itemsSelector = model => model.LoadCaseDefinitions;
            _selectedItems = new RadObservableCollection<LoadCaseDefinitionModel>();
        }

        public DelegateCommand                                                           RefreshAssignedStatusCommand => _refreshAssignedStatusCommand;

        public              RadObservableCollection<ComboItem<LoadCaseType>>            LoadCaseTypes => _loadCaseTypes;

        protected override Func<WallModel, IObservableCollection<LoadCaseDefinitionModel>>   ItemsSelector => _itemsSelector;
        public RadObservableCollection<LoadCaseDefinitionModel> SelectedItems
        {
            get => _selectedItems;
            set => _selectedItems = value;
        }
        #region IViewModel Members
        public override void InitializeData()
        {
            // PrepareItems runs before the base initialization.
            PrepareItems();
            base.InitializeData();
        }
        protected override void SetupAssignedStates()
        {
            // The row coded "A" can carry the self-weight flag; it is null when no row has that
            // code.
            var _selfWeightLoadCase = ItemsData.FirstOrDefault(ld => ld.Case == "A");
            // Self-weight counts as a use only when the model has at least one shape.
            var _is_self_weight_included = _definitionsContext.Model.Shapes.Any();

            // Gathers every load case code used by node point loads, shape linear and uniform area
            // loads and linear object uniform line loads; the HashSet drops duplicates, so a code
            // used many times is stored once.
            HashSet<string> _usedLoadCases = _definitionsContext.Model.Nodes
                .SelectMany(n => (n.Assignments.PointLoadsAssignments).Select(pt => pt.LoadCase))
                .ToHashSet();
            _usedLoadCases.UnionWith(_definitionsContext.Model.Shapes.SelectMany(s => s.Assignments.LinearAreaLoadAssignments.Select(ln => ln.LoadCase)));
            _usedLoadCases.UnionWith(_definitionsContext.Model.Shapes.SelectMany(s => s.Assignments.UniformAreaLoadAssignments.Select(un => un.LoadCase)));
            _usedLoadCases.UnionWith(_definitionsContext.Model.LinearObjects.SelectMany(lo => lo.LinearObjectAssignments.UniformLineLoadsAssignments.Select(uni => uni.LoadCase)));
            // Example: row A has IsSelfWeightIncluded true and the model has two shapes, so "A"
            // counts as used even if no load names it; with no shapes, A is assigned only if a
            // load refers to it.
            if (_selfWeightLoadCase is { IsSelfWeightIncluded: true } && _is_self_weight_included)
            {
                _usedLoadCases.Add(_selfWeightLoadCase.Case);
            }
            // Every row is reset here, so a row whose last load was removed goes back to
            // unassigned.
            foreach (var loadCaseDefinitionModel in ItemsData)
            {
                loadCaseDefinitionModel.IsAssigned = _usedLoadCases.Contains(loadCaseDefinitionModel.Case);
            }
            base.SetupAssignedStates();
        }
        protected override void SetupValidator()
        {
            // Hands over the live collection, not a copy, so checks that compare one load case
            // against the others see rows added later.
            _validator.TotalLoadCases = ItemsData;
            base.SetupValidator();
        }

        public override void OnWindowClosing()
        {
            // Releases the reference to the panel's rows when the window closes.
            _validator.TotalLoadCases = null;
            base.OnWindowClosing();
        }
        #endregion IViewModel Members
        protected override LoadCaseDefinitionModel CreateNewRow()
        {
            // The next code is worked out from the codes already in the table; the new row has an
            // empty label, type Others and a fresh Guid.
            var _newRow = new LoadCaseDefinitionModel(LabelSequencer.GetNextLabel(ItemsData.Select(ld => ld.Case).ToList()), String.Empty,
                false, LoadCaseType.Others) {Guid = IdHelpers.GenerateId()};
            // Listeners are told before the row is returned and added to the table.
            _loadsContext.NotifyLoadCasesChanged();
            return _newRow;
        }
        protected override void AddRow(LoadCaseDefinitionModel row)
        {
            base.AddRow(row);
           // Runs after the base add, so every load combination gains a coefficient of 0 for the
           // new case.
           AddNewCoefficent(row);
        }
        protected override void ExecuteRemoveRow(object parameter)
        {
            // If any selected row is assigned, nothing is removed: the message is shown and the
            // method returns.
            if (SelectedItems.Any(ld => ld.IsAssigned))
            {
                this.Services.DialogService.Show(this.Services.DialogService.ActiveWindow,
                    DefinitionIsUsedOrAssignedMessage,
                    this.Services.ApplicationInfo.ApplicationName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation,
                    MessageBoxResult.OK,
                    MessageBoxOptions.None);
                return;
            }

            // Intersect keeps the selection order and drops rows that are no longer in the table.
            var _selected = SelectedItems.ToList().Intersect(ItemsData).ToList();

            // When every row is selected, the first one in selection order is kept, so the table
            // never becomes empty.
            if (_selected.Count == ItemsData.Count)
            {
                _selected.RemoveAt(0);
            }

            // The filter matches every row here because of the check above; each ReIndex shifts
            // later codes, and since the loop holds the row objects, later removals still find
            // their rows.
            foreach (var loadCaseDefinitionModel in _selected.Where(b => b.IsAssigned == false))
            {
                ReIndex(loadCaseDefinitionModel);
            }
        }

        protected override void ExecuteAddNewRow(object parameter)
        {
            var _table_load_case_count = ItemsData.Count;
            var _allowed = _wallLimits.LoadCases;

            // When the table is already at the limit, no row is added, whether one new row or
            // copies were asked for.
            if (ItemsData.Count >= _allowed)
            {
                ShowLoadCaseCountMaxedMessage();
                return;
            }

            // With rows selected, adding means copying each selected row; with none, the base
            // class adds one blank row.
            var _multi_add = SelectedItems.ToList().Intersect(ItemsData).ToList();
            if (!_multi_add.Any())
            {
                base.ExecuteAddNewRow(parameter);
                return;
            }
            var _rows_to_insert = _multi_add.Count;

            // Copying is all or nothing. Example: limit 10, 8 rows and 3 selected gives 11 > 10,
            // so available is 2, the message reports 3 asked for and 2 allowed, and no copies are
            // made.
            if (_allowed != 0 && _table_load_case_count + _rows_to_insert > _allowed)
            {
                int _available = _allowed - _table_load_case_count;
                var _window = this.Services.WindowLocator.GetOwnerWindow();
                if (_available <= 0)
                {
                    ShowLoadCaseCountMaxedMessage();
                    return;
                }
                
                string _specific_message = DialogService.PrepareMessage(Strings.StringCannotAddMoreData.Localize(), String.Format(Strings.StringAttemptingToAdd0MoreLoadCasesButOnly1MoreAreAllowed, _rows_to_insert, _available).Localize());
                
                this.Services.DialogService.ShowExt(_window, WallGlobalInfo.ShortName,
                    _specific_message,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // Sent once for the whole batch, before any copy is added.
            _loadsContext.NotifyLoadCasesChanged();
            foreach (var loadCase in _multi_add)
            {
                var _new_label = loadCase.Label?.Trim();
                // Rebuilt on each pass so that labels given to copies made earlier in this loop
                // count when a new label is picked.
                var _load_case_string_array = ItemsData.Select(ld => ld.Label).Where(s => !string.IsNullOrWhiteSpace(s))
                    .ToList();
                // A blank label stays blank; otherwise TryIncrementLabel may change it to avoid
                // existing labels, using a space as the separator.
                if (!string.IsNullOrWhiteSpace(_new_label))
                {
                    LabelSequencer.TryIncrementLabel(_load_case_string_array, ref _new_label, " ");
                }

                // The copy takes the other values from the source row but gets the next free code,
                // the new label and a new Guid.
                LoadCaseDefinitionModel _new_case = new LoadCaseDefinitionModel(loadCase)
                {
                    Case = LabelSequencer.GetNextLabel(ItemsData.Select(ld => ld.Case).ToList()),
                    Label = _new_label,
                    Guid = IdHelpers.GenerateId()
                };
                // Errors copied from the source row are cleared before the row goes in; AddRow
                // then adds its zero coefficients.
                _new_case.ClearErrors();
                AddRow(_new_case);
            }
            
            // Selects and scrolls to the last row, which is the last copy added.
            SelectedItem = ItemsData.Last();
            ScrollRowIntoView(SelectedItem);
        }

        protected override bool CanAddNewRow(object parameter)
        {
            // Enables the add command only while the row count is below the wall limit.
            return ItemsData.Count < _wallLimits.LoadCases;
        }
        protected override bool IsSelectedItemAssigned()
        {
            // False when nothing is selected.
            return SelectedItem is { IsAssigned: true };
        }
        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            // ReleaseResources runs after the base deactivation.
            ReleaseResources();
        }
        protected override void OnItemChanged(CollectionItemChangedEventArgs args)
        {
            // A type change only needs listeners told, while a self-weight change alters which
            // rows count as used, so the flags are recomputed.
            if (args.PropertyName == nameof(LoadCaseDefinitionModel.LoadCaseType))
            {
                _loadsContext.NotifyLoadCasesChanged();
            }
            else if (args.PropertyName == nameof(LoadCaseDefinitionModel.IsSelfWeightIncluded))
            {
                ReleaseResources();
                SetupAssignedStates();
            }
            base.OnItemChanged(args);
        }
        public override void CommitChanges()
        {
            // Writes the rows back to the project through SyncItemsToProject; the base
            // implementation is not called.
            SyncItemsToProject();
        }
        private void ShowLoadCaseCountMaxedMessage()
        {
            // The second line gives the wall limit as the number of load cases already defined.
            var _message = Strings.StringCannotInsertAnyMoreLoadCases.Localize().WithNewLine()+ 
                           String.Format(Strings.String0LoadCasesAlreadyDefined, _wallLimits.LoadCases).Localize();
            
            this.Services.DialogService.Show(this.Services.WindowLocator.GetOwnerWindow(),_message,
                WallGlobalInfo.ShortName,
                MessageBoxButton.OK,
                MessageBoxImage.Hand,
                MessageBoxResult.OK,
                MessageBoxOptions.None);
        }

        private void ReIndex(LoadCaseDefinitionModel row)
        {
            // These values are read before the row is taken out of the table, because being first
            // can no longer be checked afterwards.
            var _is_selected_item_assigned = row.IsAssigned;
            var _is_first = ReferenceEquals(ItemsData.First(), row);
            var _is_self_weight_included = row.IsSelfWeightIncluded;

            base.RemoveRow(row);
            // An assigned row keeps its coefficients and the later codes; ExecuteRemoveRow passes
            // only rows that are not assigned, so this return is not reached from there.
            if (_is_selected_item_assigned)
            {
                return;
            }
            // The coefficients are removed before the codes move, so they are matched against the
            // removed row's own code.
            RemoveCoefficient(row);
            ReIndexLoadCase(row.Case);

            // Each coefficient is set again to the definition it already holds, with true as the
            // second argument, so that it picks up the codes that ReIndexLoadCase changed.
            foreach (var _serviceLoadCombination in _definitionsContext.Model.ServiceLoadCombinations)
            {
                _serviceLoadCombination.LoadCaseCoefficients.ForEach(lc=> lc.SetLoadCaseDefinition(lc.LoadCaseDefinition,true));
            }
            foreach (var _serviceLoadCombination in _definitionsContext.Model.UltimateLoadCombinations)
            {
                _serviceLoadCombination.LoadCaseCoefficients.ForEach(lc=> lc.SetLoadCaseDefinition(lc.LoadCaseDefinition,true));
            }
            _loadsContext.NotifyLoadCasesChanged();
            // The self-weight flag belongs to the first row, so it is carried over only when that
            // row was the one removed.
            if (!_is_first)
            {
                return;
            }

            // The row that is now first takes the removed row's self-weight flag and refreshes its
            // self-weight state.
            ItemsData[0].IsSelfWeightIncluded = _is_self_weight_included;
            ItemsData[0].RefreshSelfWeightState();
        }
        void AddNewCoefficent(LoadCaseDefinitionModel loadCase)
        {
            // The same LoadCaseCoefficientModel type with value 0 is added to both service and
            // ultimate combinations.
            foreach (var _serviceLoadCombination in _definitionsContext.Model.ServiceLoadCombinations)
            {
                _serviceLoadCombination.LoadCaseCoefficients.Add(new LoadCaseCoefficientModel(loadCase, 0d));
            }
            foreach (var _serviceLoadCombination in _definitionsContext.Model.UltimateLoadCombinations)
            {
                _serviceLoadCombination.LoadCaseCoefficients.Add(new LoadCaseCoefficientModel(loadCase, 0d));
            }
        }
        void RemoveCoefficient(LoadCaseDefinitionModel loadCase)
        {
            foreach (var _serviceLoadCombination in _definitionsContext.Model.ServiceLoadCombinations)
            {
                // The loop runs backwards so that RemoveAt does not shift the entries still to be
                // visited.
                for (int _i = _serviceLoadCombination.LoadCaseCoefficients.Count - 1; _i >= 0; _i--)
                {
                    var _loadCaseCoefficient = (_serviceLoadCombination.LoadCaseCoefficients[_i] );
                    // Keeps a coefficient only when its code is non-blank and differs from the
                    // removed case, so coefficients with blank codes are removed as well.
                    if (!string.IsNullOrWhiteSpace(_loadCaseCoefficient.LoadCase) && !String.Equals(_loadCaseCoefficient.LoadCase,loadCase?.Case))
                    {
                        continue;
                    }
                    _serviceLoadCombination.LoadCaseCoefficients.RemoveAt(_i);
                }
            }
            foreach (var _serviceLoadCombination in _definitionsContext.Model.UltimateLoadCombinations)
            {
                for (int _i = _serviceLoadCombination.LoadCaseCoefficients.Count - 1; _i >= 0; _i--)
                {
                    var _loadCaseCoefficient = (_serviceLoadCombination.LoadCaseCoefficients[_i] );
                    if (!string.IsNullOrWhiteSpace(_loadCaseCoefficient.LoadCase) && !String.Equals(_loadCaseCoefficient.LoadCase,loadCase?.Case))
                    {
                        continue;
                    }
                    _serviceLoadCombination.LoadCaseCoefficients.RemoveAt(_i);
                }
            }
        }
        
        void ReIndexLoadCase(string case_to_remove)
        {
                    // Works on the first code point of each code, so every code must be non-empty
                    // or ConvertToUtf32 throws.
                    double _start_index = char.ConvertToUtf32(case_to_remove, 0);
                    // Takes the rows whose code comes after the removed one, in table order, and
                    // renumbers them from the removed code upward. Example: codes A, B, C, D with
                    // B removed gives start 66; C and D become B and C.
                    var remaining_rows_to_re_index = ItemsData.Where(ld => char.ConvertToUtf32(ld.Case, 0) > _start_index).ToList();
        
                    for (int _i = 0; _i < remaining_rows_to_re_index.Count; _i++)
                    {
                        remaining_rows_to_re_index[_i].Case = char.ConvertFromUtf32((int)_start_index + _i);
                    }
                    // Rekeying runs only when at least one code changed, so removing the last code
                    // leaves the assignments untouched.
                    if (remaining_rows_to_re_index.Any())
                    {

                        foreach (var node in _definitionsContext.Model.Nodes)
                        {
                            node.Assignments.RekeyPointLoads();
                        }
                        foreach (var shape in _definitionsContext.Model.Shapes)
                        {
                            shape.Assignments.RekeyAreaLoads();
                        }
                        foreach (var linearObject in _definitionsContext.Model.LinearObjects)
                        {
                                linearObject.LinearObjectAssignments.RekeyUniformLineLoads(); 
                        }
                    }
        }
        private void OnAssignmentsChanged(object _)
        {
            // Recomputes every row's IsAssigned flag from the model's current assignments.
            SetupAssignedStates();
        }
    }
}
