/*
 * Drives the grid line definition table for one orientation, set by the horizontal flag, against
 * the project model's grid line list. A filtered collection holds only lines of that orientation
 * and is re-pointed at the new model's list on each model change. A table edit is wrapped in a
 * composite undo action, opened in OnBeginningEdit and closed or discarded in
 * ExecuteCellEditEnded, with undo turned off in between. Adds and removes run as undoable actions,
 * then refresh snapping and redraw. Selection flows both ways: table selection goes to the editor
 * and message bus, and bus selection comes back into the table, guarded by _isExactSelect so it is
 * not echoed.
 */
using EditorContracts;
using App.Diagrams;
using CustomEntities;
using EditorEvents;
using EditorSupport;
using PlateDesign;
using EditorServices;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Definitions;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using MeldaZa.CoreAssets.GUI.DesktopControls.Services;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.Editor.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.Products.Wall.Editor.Grid
{
   internal abstract class GridLinesEditorViewModelBase<TView> : DefinitionViewModelBase<GridLineModel, TView>, IWallGridScopeContainer<TView>
        where TView : class, MeldaZa.Products.Wall.Views.Definitions.IDefinitionView
    {
        #region Fields

        /// <summary>
        /// Set when an edit opens a composite undo action. It stops a later BeginningEdit from
        /// opening a second one and tells ExecuteCellEditEnded that there is an action to close.
        /// </summary>
        private bool _valueChanged;

        /// <summary>
        /// Only the lines whose IsHorizontal matches this panel. It starts empty, and
        /// SetupGridViewDataSource points it at the model's list.
        /// </summary>
        private readonly FilteredObservableCollection<GridLineModel> _gridLines;

        /// <summary>
        /// Its select mode and move tool are checked before a row is removed.
        /// </summary>
        private readonly global::App.GridLines.IGridLineRibbonViewModel _toolbarViewModel;

        /// <summary>
        /// Supplies the per-direction line cap checked in CanAddNewRow.
        /// </summary>
        private readonly IWallLimits _wallLimits;

        /// <summary>
        /// True from ActivatePanel until OnPanelDeactivated. Undo events refresh the reorder
        /// command only while this holds.
        /// </summary>
        private bool _isActive;

        private readonly bool _horizontal;

        /// <summary>
        /// Enabled while labels differ from the generated order; re-evaluated on view ready and
        /// after undo events.
        /// </summary>
        private readonly DelegateCommand _reorderCommand;
        
        /// <summary>
        /// False only while a bus selection is being applied, so Grid_SelectionChanged does not
        /// publish that same selection back to the bus.
        /// </summary>
        private bool _isExactSelect = true;

        #endregion

        #region Properties

        /// <summary>
        /// Null when the active viewport is not an IModelEditorViewport. The remove, add, edit and
        /// selection paths use it directly, so they need an editor viewport to be active.
        /// </summary>
        public EditorContext2 EditorContext =>
            (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext;

        public bool Horizontal => _horizontal;

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public DelegateCommand ReorderLabelCommand => _reorderCommand;
        #endregion

        /// <summary>
        /// Subscribes to model changes and bus selection, builds the filtered collection and binds
        /// it, then creates the reorder command and hooks undo events so the command's state is
        /// re-read after each action.
        /// </summary>
        protected GridLinesEditorViewModelBase(
            string panelName,
            Lazy<TView> view,
            IServiceContainer services,
            bool horizontal,
            global::App.GridLines.IGridLineRibbonViewModel toolbar,
            IWallLimits wallLimits,
            IDefinitionsContext definitionsContext) : base(panelName, view, services, definitionsContext)
        {
            ValidateLabelOnCellValidating = true;
            _toolbarViewModel = toolbar;
            _wallLimits = wallLimits;
            _horizontal = horizontal;

            //we subscibe to this only on new project model since we need new collection,
            //unsubsribe not needed as we never destroy these objects with the wallmodel
            Services.ProjectContext.ModelChanged += OnModelChanged;
            Services.MessageBus.GridSelectionChanged += MessageBus_GridSelectionChanged;

            AllowRemoveAllRows = true;
            KeepAnyItemSelected = false;

            // The predicate compares each line's IsHorizontal with this panel's orientation.
            _gridLines = new FilteredObservableCollection<GridLineModel>(
                new CustomObservableCollection<GridLineModel>(),
                m => m.IsHorizontal == Horizontal,
                nameof(GridLineModel.IsHorizontal));
            SetupGridViewDataSource();

            _reorderCommand = new DelegateCommand(ExecuteReorderLabelCommand, CanExecuteReorderLabelCommand);

            //subscribe to actions completed in order to invalidate the command
            //status of the reorder command
            UndoManager.CompositeActionCompleted += UndoManager_CompositeActionCompleted;
            UndoManager.UndoStackChanged += UndoManager_ActionsStackChanged;
        }

        /// <summary>
        /// Checks validation errors first, then tries to commit a row still in edit mode; a failed
        /// commit counts as an error. A pending edit may therefore be committed as a side effect.
        /// </summary>
        public bool HasUncommittedErrors()
        {
            if (CheckHasErrors())
            {
                return true;
            }
            if (Grid.RowInEditMode is object && !Grid.CommitEdit())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base check always runs, and its result is OR-ed with this view model's own
        /// HasErrors.
        /// </summary>
        public override bool CheckHasErrors()
        {
            var hasErrors = base.CheckHasErrors();
            return hasErrors || HasErrors;
        }

        protected override void OnViewInitialized(TView view)
        {
            base.OnViewInitialized(view);
        }

        protected override void OnViewReady()
        {
            base.OnViewReady();
            // Makes the reorder command re-read the current label order.
            ReorderLabelCommand.InvalidateCanExecute();
        }

        public void ClearSelectedItem()
        {
            SelectedItem = null;
        }

        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();

            IsActive = false;
        }

        /// <summary>
        /// Marks the panel active and drops the table selection unless an activation message is
        /// shown. It then replays the selection so the editor and bus match the table, and queues
        /// OnViewReady on the application thread.
        /// </summary>
        public void ActivatePanel(bool isShowingActivationMessage)
        {
            IsActive = true;

            if (!isShowingActivationMessage)
            {
                ClearSelectedItem();
            }

            // The handler ignores its arguments and reads Grid.SelectedItem.
            Grid_SelectionChanged(null, null);

            LayoutHelper.BeginInvokeOnApplicationThread(OnViewReady);
        }

        /// <summary>
        /// Removes the row selected in the table. In select mode, an enabled move tool is cancelled
        /// before the line is removed.
        /// </summary>
        protected override void ExecuteRemoveRow(object parameter)
        {
            IChildWallEditorTool editorToolBackup;
            if (_toolbarViewModel.IsInSelectMode)
            {
                editorToolBackup = _toolbarViewModel.MoveWrapper?.Tool as
                    IChildWallEditorTool;
                if (editorToolBackup != null && editorToolBackup.IsEnabled)
                {
                    editorToolBackup.Cancel();
                }
            }

            // Index and orientation are read first, because the selected item leaves the
            // collection during the removal.
            var oldIndex = ItemsData.IndexOf((GridLineModel)Grid.SelectedItem);

            var gridLinesHorizontal = ((GridLineModel)Grid.SelectedItem).IsHorizontal;
            // The removal and the reordering of the remaining lines of that orientation form one
            // undo step.
            Services.Editor.RunUndoableAction(() =>
            {
                Project.Model.GridLines.Remove((GridLineModel)Grid.SelectedItem);
                // We only need to recalculate the auto-calculated values for grid lines of the specific orientation since when we define
                // an equal offset (new grid lines) at the time of defining the grid the next corresponding grid lines will shift to 
                // the next index (expandGridLine)
                WallGridHelper.UpdateGridLineOrder(Project.Model, gridLinesHorizontal);
            });

            // Selects the row that moved into the removed row's place, or the new last row. For
            // example, removing index 2 of 3 leaves 2 items, so item 1 is chosen; an empty list
            // gives null.
            SelectedItem = oldIndex < ItemsData.Count
                ? ItemsData[oldIndex]
                : ItemsData.LastOrDefault();

            if (SelectedItem != null)
            {
                Grid.ScrollIntoView(SelectedItem);
            }

            // Clears the editor's grid selection, refreshes snapping from the changed model and
            // redraws before re-syncing the selection from the table.
            EditorContext.Selection.Grid.ClearSelection();
            Services.SnappingCache.UpdateFromModelArgs(Services.ProjectContext);

            Services.Renderer.Grid.ResetGrid();
            Services.Renderer.RefreshAll();

            Grid_SelectionChanged(null, null);

            Grid.Focus();
        }

        /// <summary>
        /// Adding the line and refreshing snapping form one undo step; the redraw runs after it,
        /// outside the undo step.
        /// </summary>
        protected override void AddRow(GridLineModel model)
        {
            Services.Editor.RunUndoableAction(() =>
            {
                WallModelHelper.AddGridLine(Services.ProjectContext.Model, model, true);
                EditorContext.SnappingCache.UpdateFromModelArgs(Project);
            });

            Services.Renderer.Grid.ResetGrid();
            Services.Renderer.RefreshAll();
        }

        /// <summary>
        /// Closes the composite action opened in OnBeginningEdit. A committed change keeps it: when
        /// Spacing changed the lines are moved, this orientation is reordered, and re-adding the
        /// edited line plus a redraw is queued. A cancelled or unchanged edit is discarded. Undo is
        /// re-enabled in both cases.
        /// </summary>
        protected override void ExecuteCellEditEnded(object prm)
        {
            base.ExecuteCellEditEnded(prm);

            if (!(prm is GridViewCellEditEndedEventArgs p))
            {
                return;
            }

            if (_valueChanged)
            {
                // The selected row is preferred; the edited cell's row is used when nothing is
                // selected.
                var spacingChangedModel = SelectedItem ??
                                          p.Cell.DataContext as GridLineModel;

                if (p.EditAction == GridViewEditAction.Commit && !Equals(p.OldData, p.NewData))
                {
                    // we need to keep auto calculated values in sync with the spacing giving indirectly the coord values and after that coord
                    if (p.Cell.Column.UniqueName == "Spacing" && spacingChangedModel != null)
                    {
                        // Old and new values are cast to double, so the Spacing column must hold
                        // doubles.
                        WallGridHelper.MoveGridLine(Project.Model, spacingChangedModel,
                            (double)p.OldData, (double)p.NewData);
                    }

                    WallGridHelper.UpdateGridLineOrder(Project.Model, Horizontal);
                    var lineChanged = p.GetDataItem<GridLineModel>();
                    if (lineChanged != null)
                    {
                        // The composite action is closed before the queued re-add, so that re-add
                        // runs outside it.
                        Services.UndoManager.CompleteCompositeMementoAction();
                        LayoutHelper.BeginInvokeOnApplicationThread(() =>
                        {
                            WallModelHelper.AddGridLine(Services.ProjectContext.Model, lineChanged, false);
                            EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                            Services.Renderer.Grid.ResetGrid();
                            Services.Renderer.RefreshAll();
                        });
                    }
                    else
                    {
                        Services.UndoManager.CompleteCompositeMementoAction();
                    }
                }
                else
                {
                    // discard by undoing
                    Services.UndoManager.DiscardLastCompositeUndoAction();
                    Services.UndoManager.CompleteCompositeMementoAction();
                }

                // Undo and redo should be applied
                Services.UndoManager.IsEnabled = true;
                // Reset so the next BeginningEdit opens a new composite action.
                _valueChanged = false;
            }
        }

        /// <summary>
        /// Opens one composite action per edit session. Further BeginningEdit calls reuse it while
        /// _valueChanged is set, so every cell change until ExecuteCellEditEnded undoes as one
        /// step.
        /// </summary>
        protected override void OnBeginningEdit(object prm)
        {
            base.OnBeginningEdit(prm);

            if (!_valueChanged)
            {
                Services.UndoManager.BeginCompositeMementoAction();
                // Undo and redo should be disabled while the composite action is not completed
                Services.UndoManager.IsEnabled = false;
                _valueChanged = true;
            }
        }

        /// <summary>
        /// Places the new line past the furthest one, using the next free label for this
        /// orientation's label order. For example, with lines at 0 and 6000 and a default spacing
        /// of 6000, it gives location 12000 and spacing 6000. With no lines it gives location 0 and
        /// spacing 0.
        /// </summary>
        protected override GridLineModel CreateNewRow()
        {
            // Labels come only from this orientation's lines.
            var names = WallGridHelper.GetLabels(_gridLines);
            var type = Horizontal
                ? Project.Model.ModelInfo.HorizontalLabelOrderAndType
                : Project.Model.ModelInfo.VerticalLabelOrderAndType;
            var newLabel = AssignmentsHelper.GetNextAvailableLabel(names, type);

            //chose the spacing and location
            var lastGridLine = ItemsData.MaxBy(_ => _.Location);

            double spacing = 0;
            double lastLocation = lastGridLine?.Location ?? 0;
            if (ItemsData.Any() && lastGridLine != null)
            {
                spacing = WallGridHelper.GetDefaultSpacing(Project);
                lastLocation = lastGridLine.Location;
            }
            return new GridLineModel(
                lastLocation + spacing,
                spacing,
                Horizontal, newLabel
            );
        }

        /// <summary>
        /// Adding is skipped while the grid has validation errors.
        /// </summary>
        protected override void ExecuteAddNewRow(object prm)
        {
            if (!HasGridValidationErrors)
            {
                base.ExecuteAddNewRow(prm);
            }
        }

        /// <summary>
        /// Scrolls asynchronously and raises a SelectedItem change once the row is in view.
        /// </summary>
        protected override void ScrollRowIntoView(GridLineModel modelItem)
        {
            ((GridViewDataControl)Grid).ScrollIntoViewAsync(modelItem, selectedRow =>
            {
                RaisePropertyChanged(nameof(SelectedItem));
            });
        }

        /// <summary>
        /// Allows a row only when the base allows it, this orientation is below the per-direction
        /// line limit, and the location CreateNewRow would produce lies inside the grid location
        /// boundaries. It repeats CreateNewRow's location rule, so the two must change together.
        /// </summary>
        protected override bool CanAddNewRow(object parameter)
        {
            if (base.CanAddNewRow(parameter) &&
                Project.Model.GridLines.Count(m => m.IsHorizontal == Horizontal) < _wallLimits.GridLinesPerDirection)
            {
                var lastGridLine = ItemsData.MaxBy(_ => _.Location);

                double spacing = 0;
                double lastLocation = lastGridLine?.Location ?? 0;
                if (ItemsData.Any() && lastGridLine != null)
                {
                    spacing = WallGridHelper.GetDefaultSpacing(Project);
                    lastLocation = lastGridLine.Location;
                }

                var boundaries = DesignDefaults.CreateBoundaries(Project.Model.CreateReportContext());
                return ValidationExtensions.IsWithinRange(boundaries.Grid.Location, lastLocation + spacing);
            }

            return false;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Re-points the filtered collection at the new model's grid line list.
        /// </summary>
        private void OnModelChanged(object sender, ModelChangedEventArgs e)
        {
            SetupGridViewDataSource();
        }

        /// <summary>
        /// Applies a selection made elsewhere. A single non-null line of this orientation is
        /// selected and scrolled into view, and one of the other orientation clears the selection.
        /// Several lines, or none, clear both the current item and the selection. _isExactSelect is
        /// restored in finally, including on the early return.
        /// </summary>
        private void MessageBus_GridSelectionChanged(object sender, GridLinesChangedEventArgs e)
        {
            try
            {
                _isExactSelect = false;
                GridLineModel singleGridLiine = e.GridLines.FirstOrDefault();
                if (singleGridLiine is not null && e.GridLines.Count <= 1)
                {
                    GridLineModel gridLine = e.GridLines.FirstOrDefault();
                    // Already selected, so nothing changes.
                    if (gridLine == SelectedItem)
                    {
                        return;
                    }

                    if (gridLine?.IsHorizontal == Horizontal)
                    {
                        SelectedItem = gridLine;
                        if (SelectedItem != null)
                        {
                            ScrollRowIntoView(SelectedItem);
                        }

                        // A second change notification is queued to run after the current work.
                        LayoutHelper.BeginInvokeOnApplicationThread(() => RaisePropertyChanged(nameof(SelectedItem)));
                    }
                    else
                    {
                        SelectedItem = null;
                    }
                }
                else
                {
                    Grid.SetValue(DataControl.CurrentItemProperty, null);
                    SelectedItem = null;
                }
            }
            finally
            {
                _isExactSelect = true;
            }
        }

        /// <summary>
        /// Single-row deletes from the table go through the command so model removal, undo grouping
        /// and drawing cleanup apply; other deletes are left to the grid. The base class hears the
        /// same event: a delete it has handled is not done twice.
        /// </summary>
        private void Grid_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            if (!e.Handled && e.Items.Count() == 1 && e.Items.First() is GridLineModel)
            {
                ExecuteRemoveRow(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the select tool is on, mirrors the table selection into the editor and redraws. It
        /// then publishes the selection on the bus, unless the change came from the bus.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (Grid.SelectedItem != null && Services.MessageBus.IsSelectToolEnabled)
            {
                EditorContext.Selection.Grid.ClearSelection();
                EditorContext.Selection.Grid.Select((GridLineModel)Grid.SelectedItem, true);
                Services.Viewports.ActiveEditor?.Renderer.Grid.RefreshGrid();
                Services.Viewports.Renderer.RefreshAll();
            }

            if (_isExactSelect)
            {
                // Sends a one-item list even when nothing is selected, in which case the item is
                // null.
                Services.MessageBus.SelectGridLines(new List<GridLineModel>
                    {(GridLineModel) Grid.SelectedItem});
            }
        }

        /// <summary>
        /// Replays the current table selection when the select tool is enabled.
        /// </summary>
        private void MessageBus_SelectGridLineToolEnabled(object sender, EventArgs e)
        {
            Grid_SelectionChanged(null, null);
        }

        /// <summary>
        /// Enabled only when the current labels differ from the sequence the label order generates.
        /// It builds n expected labels by asking n times for the next free label, reverses them for
        /// descending orders, and compares them with the labels in collection order. For example,
        /// if the order yields A, B, C, then labels A, C, B enable the command and A, B, C disable
        /// it.
        /// </summary>
        private bool CanExecuteReorderLabelCommand(object arg)
        {
            if (_gridLines.Count == 0)
            {
                return false;
            }
            //make a list of a labels in the order you expect the grid to be in
            var orderFromLabel = new List<string>();
            var labelOrder = Horizontal
                ? Project.Model.ModelInfo.HorizontalLabelOrderAndType
                : Project.Model.ModelInfo.VerticalLabelOrderAndType;
            for (var i = 0; i < _gridLines.Count; i++)
            {
                string tmpName = AssignmentsHelper.GetNextAvailableLabel(orderFromLabel, labelOrder);
                orderFromLabel.Add(tmpName);
            }

            //if orderFromLabel is 0 min or numerical descending then
            if (labelOrder == LabelOrderAndType.LetterDescending ||
                labelOrder == LabelOrderAndType.NumericalDescending)
            {
                //then the order the list was created in is the oppoisite of our master list default order types (like 0 min = A,B,C);
                orderFromLabel.Reverse();
            }

            //Get a list of the labels in the order they were input by the user.
            var orderFromUser = _gridLines.Select(_ => _.Label).ToList();
            //if the two orders are NOT the same then then user order is valid and requires label reorder.
            return !orderFromLabel.SequenceEqual(orderFromUser);
        }

        /// <summary>
        /// Relabels this orientation's lines as one undo step, redraws, then re-evaluates the
        /// command, which disables once the order matches.
        /// </summary>
        private void ExecuteReorderLabelCommand(object arg)
        {
            if (_gridLines.Any())
            {
                Services.Editor.RunUndoableAction(() =>
                {
                    WallGridHelper.RelabelGridLines(Project.Model, Horizontal);
                });
                ((ViewportRenderer)Services.Renderer).RenderView(true, true, true);
                // Re-evaluate CanExecute because an order has now been applied and therefore should
                // no longer repeat the order)
                ReorderLabelCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// Does nothing in command-line runs. Each handler is removed before it is added, so
        /// repeated model changes never attach it twice.
        /// </summary>
        private void SetupGridViewDataSource()
        {
            if (Services.SettingsManager.RuntimeSettings.IsCommandline)
            {
                return;
            }

            _gridLines.ChangeSource(Project.Model.GridLines);
            RebindItemsEvents(null, _gridLines);

            View.DefinitionGrid.Deleting -= Grid_Deleting;
            ((DataControl)View.DefinitionGrid).SelectionChanged -= Grid_SelectionChanged;
            Services.MessageBus.SelectGridLineToolEnabled -= MessageBus_SelectGridLineToolEnabled;

            View.DefinitionGrid.Deleting += Grid_Deleting;
            ((DataControl)View.DefinitionGrid).SelectionChanged += Grid_SelectionChanged;
            Services.MessageBus.SelectGridLineToolEnabled += MessageBus_SelectGridLineToolEnabled;
        }

        /// <summary>
        /// The table's items are the filtered collection, so base row logic sees only this
        /// orientation's lines.
        /// </summary>
        public override CustomObservableCollection<GridLineModel> ItemsData => _gridLines;

        #region Headers

        /// <summary>
        /// Horizontal lines are positioned along Y, vertical ones along X.
        /// </summary>
        public string CoordinateColumnHeader => Horizontal
            ? Strings.StringCoordinate_Y
            : Strings.StringCoordinate_X;

        #endregion //Headers

        bool IWallGridScopeContainer<TView>.IsValid => IsValid;

        /// <summary>
        /// Re-evaluates the reorder command after each composite action, but only while the panel
        /// is active.
        /// </summary>
        private void UndoManager_CompositeActionCompleted(object sender, EventArgs e)
        {
            if (IsActive)
            {
                OnViewReady();
            }
        }

        /// <summary>
        /// Same refresh for undo stack changes, again only while active.
        /// </summary>
        private void UndoManager_ActionsStackChanged(object sender, MeldaZa.CoreAssets.GUI.Framework.UndoRedo.ActionsStackChangedEventArgs e)
        {
            if (IsActive)
            {
                OnViewReady();
            }
        }
    }
}
