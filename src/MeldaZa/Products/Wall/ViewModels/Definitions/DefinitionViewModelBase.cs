using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EditorSupport;
using Helpers;
using Panels;
using EditorServices;
using MeldaZa.Products.Wall.Views.Definitions;
using WallUnitsModel;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.Model;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using MeldaZa.CoreAssets.GUI.DesktopControls.Utils;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Localizer;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// Base viewmodel of the definition panels that edit their items in a grid.
    /// </summary>
    /// <seealso cref="Panels.ProjectPanelBase{TView}" />
    /// <seealso cref="MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel" />
    internal abstract class DefinitionViewModelBase<TRow, TView> : ProjectPanelBase<TView>, IProjectDataPanel, IDefinitionPanel
        where TRow : class, IModelCopyable
        where TView : class, IDefinitionView
    {
        private readonly IDefinitionsContext mDefinitionsContext;

        private TRow mSelectedItem;

        private bool mIsAutoSizeColumnWidthEnabled;

        private CustomObservableCollection<TRow> mItemsData;

        private bool _isInitialized;

        private bool mAllowRemoveAllRows;

        protected DefinitionViewModelBase(string panelName, Lazy<TView> view, IServiceContainer services, IDefinitionsContext definitionsContext)
            : base(panelName, view, services)
        {
            this.mDefinitionsContext = definitionsContext;

            this.AddNewRowCommand = new DelegateCommand(this.ExecuteAddNewRow, this.CanAddNewRow);
            this.RemoveRowCommand = new DelegateCommand(this.ExecuteRemoveRow, this.CanRemoveRow);
            this.CellValidatedCommand = new DelegateCommand(this.OnCellValidated);
            this.GridSelectionChangedCommand = new DelegateCommand(this.OnGridSelectionChanged);
            this.AutoSizeColumnsCommand = new DelegateCommand(this.autosize_columns_based_on_cell_text_length);
            this.KeepMaximumColumnWidthCommand = new DelegateCommand(this.AutoSizeColumns);
            this.CellEditEndedCommand = new DelegateCommand(this.ExecuteCellEditEnded);
            this.BeginningEditCommand = new DelegateCommand(this.OnBeginningEdit);

            this.Services.ProjectContext.ModelChanging += this.CheckProcessModelChanging;

            this.mItemsData = new CustomObservableCollection<TRow>();
        }

        /// <summary>
        /// Occurs when definition model being edited (in the grid) is being changed outside
        /// of the definition panel scope such that grid validation needed to be refreshed.
        /// </summary>
        public event EventHandler RequestRefreshValidState;

        /// <summary>
        /// Flag indicating that panel row can be all removed
        /// </summary>
        public bool AllowRemoveAllRows
        {
            get => this.mAllowRemoveAllRows;
            protected set => this.mAllowRemoveAllRows = value;
        }

        /// <summary>
        /// Gets the grid items collection.
        /// </summary>
        /// <value>The items collection for tab grid.</value>
        public virtual CustomObservableCollection<TRow> ItemsData
        {
            get => this.mItemsData;
            protected set
            {
                if (this.mItemsData != value)
                {
                    // Handlers are removed from the old collection before the new one is set.
                    this.RebindItemsEvents(this.mItemsData, null);

                    this.mItemsData = value;
                    this.OnViewReady();
                    this.RaisePropertyChanged("ItemsData");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected grid item.
        /// </summary>
        public TRow SelectedItem
        {
            get => this.mSelectedItem;
            set
            {
                if (this.mSelectedItem != value)
                {
                    // ChangingSelectedItem is true only while the selection change is being
                    // handled. This lets derived code tell selection-driven updates apart from
                    // user edits.
                    this.ChangingSelectedItem = true;
                    this.mSelectedItem = value;
                    // Command availability depends on the selection, so both commands are
                    // re-evaluated after every change.
                    this.RaisePropertyChanged(() => this.SelectedItem);
                    this.OnViewReady();
                    this.UpdateForm();
                    this.ChangingSelectedItem = false;
                }
            }
        }

        /// <summary>
        /// Gets the associated grid control.
        /// </summary>
        /// <value>The grid control.</value>
        public BaseGridControl Grid => this.View.DefinitionGrid;

        /// <summary>
        /// Gets the add new row command.
        /// </summary>
        /// <value>The add new row command.</value>
        public DelegateCommand AddNewRowCommand { get; }

        /// <summary>
        /// Gets the remove row command.
        /// </summary>
        /// <value>The remove row command.</value>
        public DelegateCommand RemoveRowCommand { get; }

        /// <summary>
        /// Gets the cell validated command.
        /// </summary>
        /// <value>The cell validated command.</value>
        public DelegateCommand CellValidatedCommand { get; }

        /// <summary>
        /// Gets the grid selection changed command.
        /// </summary>
        /// <value>The grid selection changed command.</value>
        public DelegateCommand GridSelectionChangedCommand { get; }

        /// <summary>
        /// Gets the auto size columns command.
        /// </summary>
        /// <value>The auto size columns command.</value>
        public DelegateCommand AutoSizeColumnsCommand { get; }

        /// <summary>
        /// Gets the maximum column width command.
        /// </summary>
        /// <value>The maximum column width command.</value>
        public DelegateCommand KeepMaximumColumnWidthCommand { get; }

        /// <summary>
        /// Gets the cell edit ended command.
        /// </summary>
        /// <value>The cell edit ended command.</value>
        public DelegateCommand CellEditEndedCommand { get; }

        /// <summary>
        /// Gets the beginning edit command.
        /// </summary>
        /// <value>The beginning edit command.</value>
        public DelegateCommand BeginningEditCommand { get; }

        /// <summary>
        /// Gets a value indicating whether auto size column width feature is enabled.
        /// </summary>
        public bool IsAutoSizeColumnWidthEnabled
        {
            get => this.mIsAutoSizeColumnWidthEnabled;

            private set
            {
                if (this.mIsAutoSizeColumnWidthEnabled != value)
                {
                    this.mIsAutoSizeColumnWidthEnabled = value;
                    this.RaisePropertyChanged(nameof(this.IsAutoSizeColumnWidthEnabled));
                }
            }
        }

        /// <summary>
        /// Flag to indicate that the selected item is being changed by the panel or the grid
        /// </summary>
        protected bool ChangingSelectedItem { get; set; }

        /// <summary>
        /// Gets or sets if definition panel should keep one item selected even when the last one
        /// is removed. If this property is false, there can by 0 items after the last one is deleted.
        /// </summary>
        protected bool KeepAnyItemSelected { get; set; } = true;

        /// <summary>
        /// Gets the message displayed when item can't be deleted because it's used or assigned.
        /// </summary>
        /// <value>The definition is used or assigned message.</value>
        protected virtual string DefinitionIsUsedOrAssignedMessage
        {
            get
            {
                return Strings.StringDefinitionUsedInTheModelOrOtherDefinitionSCannotBeDeleted.Localize();
            }
        }

        /// <summary>
        /// Indicates whether Definition grid contains validation errors.
        /// </summary>
        public bool HasGridValidationErrors => this.SelectedItem?.HasErrors == true;

        protected virtual Func<WallModel, IObservableCollection<TRow>> ItemsSelector { get; }

        /// <summary>
        /// When false, the Label column is skipped during cell validation.
        /// </summary>
        public bool ValidateLabelOnCellValidating { get; set; } = true;

        /// <summary>
        /// Creates a new grid row.
        /// </summary>
        /// <returns>The new row.</returns>
        protected abstract TRow CreateNewRow();

        /// <summary>
        /// Initializes the grid data - can't be done on constructors unfortunately.
        /// </summary>
        protected void PrepareItems()
        {
            this.validateItemSelectorOrThrow();
        }

        /// <summary>
        /// Copies the currently edited grid items to the project model.
        /// </summary>
        protected void SyncItemsToProject()
        {
            this.validateItemSelectorOrThrow();

            // Before the panel has loaded its rows, the grid is empty. The project then gets
            // copies of the saved definitions instead, so an unopened panel does not overwrite the
            // project with nothing.
            if (!this._isInitialized)
            {
                if (this.ItemsSelector(this.Project.Model) is CustomObservableCollection<TRow> a)
                {
                    if (this.ItemsSelector(this.mDefinitionsContext.Model) is CustomObservableCollection<TRow> b)
                        a.SetItems(b.Select(p => (TRow)p.ModelCopy()));
                }

                return;
            }

            // After initialisation the project gets copies, not the grid rows themselves, so later
            // edits in the grid do not change the project model.
            if (!(this.ItemsSelector(this.Project.Model) is CustomObservableCollection<TRow> c))
                throw new InvalidOperationException();

            c.SetItems(this.mItemsData.Select(p => (TRow)p.ModelCopy()));
        }

        /// <summary>
        /// Assigns the grid items to the definitions model.
        /// </summary>
        public override void ReleaseResources()
        {
            this.validateItemSelectorOrThrow();

            // A panel that never loaded, or was closed, has no rows to save. Returning here keeps
            // the saved definitions as they are.
            if (!this._isInitialized)
                return;

            if (!(this.ItemsSelector(this.mDefinitionsContext.Model) is CustomObservableCollection<TRow> a))
                throw new InvalidOperationException();

            // The saved model takes the grid row instances themselves rather than copies.
            a.SetItems(this.mItemsData);
        }

        /// <summary>
        /// Selects the item matching the given one by its case or label.
        /// </summary>
        /// <param name="item">The item to match.</param>
        public virtual void SelectMatchingItem(object item)
        {
            // Load case rows are matched by their Case value, and all other rows by Label. This is
            // because a copy of a row is a different instance than the one in the grid.
            bool isLoadCase = typeof(TRow) == typeof(LoadCaseDefinitionModel);

            if (item is TRow selected && this.ItemsData != null)
            {
                this.SelectedItem = isLoadCase
                    ? this.ItemsData.FirstOrDefault(p => ReflectionHelper.GetPathValue(p, "Case").Equals(ReflectionHelper.GetPathValue(selected, "Case")))
                    : this.ItemsData.FirstOrDefault(p => ReflectionHelper.GetPathValue(p, "Label").Equals(ReflectionHelper.GetPathValue(selected, "Label")));
            }

            // Keep one item selected when required
            if (this.SelectedItem == null && this.KeepAnyItemSelected && this.ItemsData != null)
                this.SelectedItem = this.ItemsData.FirstOrDefault();
        }

        /// <summary>
        /// Gets a copy of the selected item.
        /// </summary>
        /// <returns>The copy of the selected item.</returns>
        public virtual object GetSelectedItemCopy()
        {
            return this.SelectedItem?.ModelCopy();
        }

        /// <summary>
        /// Called when the grid is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        public virtual void OnGridLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks whether the grid or any of its items has errors.
        /// </summary>
        /// <returns>True if there are errors.</returns>
        public override bool CheckHasErrors()
        {
            if (this.Grid?.HasValidationErrors() == true)
                return true;

            return this.ItemsData?.Any(p => p.HasErrors) ?? false;
        }

        /// <summary>
        /// Refreshes the panel view.
        /// </summary>
        public override void RefreshView()
        {
            // Rows that are already loaded are kept and only their assigned states are refreshed.
            // Otherwise the rows are reloaded from the saved model, which discards any unsaved
            // edits.
            if (this.ItemsData != null && this.ItemsData.Any() && this._isInitialized)
            {
                this.SetupAssignedStates();
            }
            else
            {
                this.LoadItemsFromModel();
            }

            // Handlers are attached again after the base refresh. Both removing and adding them in
            // ResetItemsEvents means a repeated refresh never subscribes twice.
            base.RefreshView();
            this.ResetItemsEvents(false);
            this.OnViewReady();
        }

        protected void LoadItemsFromModel()
        {
            // The rows are copied into the existing collection instead of replacing it, so the
            // grid binding and the handlers stay attached to the same instance.
            var items = this.ItemsSelector(this.mDefinitionsContext.Model);
            if (this.ItemsData == null)
                this.ItemsData = new CustomObservableCollection<TRow>();

            this.ItemsData.SetItems(items);
            // The flag is set before the selection changes, so anything that selection triggers
            // already sees the panel as initialised.
            this._isInitialized = true;
            this.SelectedItem = this.ItemsData.FirstOrDefault();

            this.SetupValidator();
            this.SetupAssignedStates();
            this.ResetItemsEvents(false);
        }

        /// <summary>
        /// Called when the panel window is closing.
        /// </summary>
        public override void OnWindowClosing()
        {
            base.OnWindowClosing();

            // Clears the rows and resets the flag, so the next RefreshView reloads from the saved
            // model and ReleaseResources leaves it alone.
            this.ItemsData.Clear();
            this._isInitialized = false;
            this.ResetItemsEvents(true);
        }

        protected void ResetItemsEvents(bool unsubscribe_all_handlers = false)
        {
            this.ItemsData.CollectionChanged -= this.HandleCollectionChanged;
            this.ItemsData.ItemChanged -= this.HandleItemChanged;
            this.ItemsData.ItemChanging -= this.ItemsData_ItemChanging;

            if (!unsubscribe_all_handlers)
            {
                this.ItemsData.CollectionChanged += this.HandleCollectionChanged;
                this.ItemsData.ItemChanged += this.HandleItemChanged;
                this.ItemsData.ItemChanging += this.ItemsData_ItemChanging;
            }
        }

        /// <summary>
        /// Occurs when panel is deactivated.
        /// </summary>
        public override void OnPanelDeactivated()
        {
            base.OnPanelDeactivated();
            this.ClearErrors();
            // ItemChanging stays subscribed here. Only ResetItemsEvents with true removes it.
            this.ItemsData.CollectionChanged -= this.HandleCollectionChanged;
            this.ItemsData.ItemChanged -= this.HandleItemChanged;
        }

        /// <summary>
        /// Called when view initialized.
        /// </summary>
        /// <param name="view">view instance.</param>
        protected override void OnViewInitialized(TView view)
        {
            base.OnViewInitialized(view);

            // Columns start in MaintainMaxSize mode, and the auto size toggle starts off.
            this.AutoSizeColumns(null);

            this.Grid.Deleting += this.Grid_Deleting;
            this.Grid.CellValidating += this.Grid_CellValidating;
            this.Grid.EditCanceled += this.Grid_EditCanceled;

            // When the grid loads, the current selection is matched again against the grid rows.
            this.Grid.Loaded += this.applyModelChanges_OnGrid_Loaded;

            this.Grid.ApplyMaxWidthConstraints();

            this.Grid.Focus();
        }

        /// <summary>Moves the items collection handlers from the old collection to the new one.</summary>
        /// <param name="oldValue">The old collection.</param>
        /// <param name="newValue">The new collection.</param>
        protected virtual void RebindItemsEvents(CustomObservableCollection<TRow> oldValue, CustomObservableCollection<TRow> newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= this.HandleCollectionChanged;
                oldValue.ItemChanged -= this.HandleItemChanged;
            }

            if (newValue != null)
            {
                newValue.CollectionChanged -= this.HandleCollectionChanged;
                newValue.ItemChanged -= this.HandleItemChanged;
                newValue.CollectionChanged += this.HandleCollectionChanged;
                newValue.ItemChanged += this.HandleItemChanged;
            }
        }

        /// <summary>
        /// Updates the form.
        /// </summary>
        protected virtual void UpdateForm()
        {
        }

        /// <summary>
        /// Checks whether the selected row can be removed.
        /// </summary>
        /// <returns>True if the row can be removed.</returns>
        protected virtual bool CheckCanRemoveRowExt()
        {
            return true;
        }

        /// <summary>
        /// Removes the current item.
        /// </summary>
        /// <param name="itemToDelete">Items to delete.</param>
        protected virtual void RemoveRow(TRow itemToDelete)
        {
            int indexOfRow = this.ItemsData.IndexOf(itemToDelete);
            this.ItemsData.RemoveAt(indexOfRow);
            // The row that moved into the removed position is selected. If the last row was
            // removed, the new last row is selected, or null when none are left.
            this.SelectedItem = indexOfRow < this.ItemsData.Count ? this.ItemsData[indexOfRow] : this.ItemsData.LastOrDefault();

            if (itemToDelete != null)
            {
                // This branch is reached only if the removed instance is still the last item in
                // ItemsData.
                if ((object)itemToDelete == (object)this.ItemsData.LastOrDefault())
                {
                    var scrollViewer = this.Grid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
                    scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollViewer.ViewportHeight);
                    this.Grid.ScrollIntoViewAsync(this.SelectedItem, r => { });
                }
                else
                {
                    this.Grid.ScrollIntoView(this.SelectedItem);
                }
            }

            this.Grid.Focus();
        }

        /// <summary>
        /// Evaluates if the selected items is removable before try to to remove it.
        /// </summary>
        /// <param name="param">Unused param.</param>
        protected virtual void ExecuteRemoveRow(object param)
        {
            if (this.IsSelectedItemAssigned())
            {
                this.Services.DialogService.Show(
                    this.Services.DialogService.ActiveWindow,
                    this.DefinitionIsUsedOrAssignedMessage,
                    this.Services.ApplicationInfo.ApplicationName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation,
                    MessageBoxResult.OK,
                    MessageBoxOptions.None);

                return;
            }

            if (!this.CheckCanRemoveRowExt())
            {
                return;
            }

            this.RemoveRow(this.SelectedItem);
        }

        /// <summary>
        /// Checks if any of the rows is assigned to other definition (columns, frames, etc).
        /// </summary>
        /// <returns>True if selected items is assigned to other definition.</returns>
        protected virtual bool IsSelectedItemAssigned()
        {
            return false;
        }

        /// <summary>
        /// Invalidates the necessary panel view commands.
        /// </summary>
        protected override void OnViewReady()
        {
            this.AddNewRowCommand.InvalidateCanExecute();
            this.RemoveRowCommand.InvalidateCanExecute();
        }

        /// <summary>Items the data collection changed handler.</summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnItemsCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            this.ClearRowErrorsIfAny();
        }

        /// <summary>Items the data collection item changed handler.</summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnItemChanged(CollectionItemChangedEventArgs args)
        {
        }

        /// <summary>
        /// Called when an item of the collection is changing.
        /// </summary>
        /// <param name="args">Event Arguments.</param>
        protected virtual void OnItemChanging(CollectionItemChangedEventArgs args)
        {
        }

        /// <summary>
        /// Adds the row to the items collection.
        /// </summary>
        /// <param name="newRow">The row to be added.</param>
        protected virtual void AddRow(TRow newRow)
        {
            this.ItemsData.Add(newRow);
        }

        /// <summary>
        /// Called when a grid cell begins editing.
        /// </summary>
        /// <param name="param">Event Arguments.</param>
        protected virtual void OnBeginningEdit(object param)
        {
        }

        /// <summary>
        /// Can add new supporting grid item to current definition.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected virtual bool CanAddNewRow(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Handles the cell edit ended command.
        /// </summary>
        /// <param name="param">Parameter.</param>
        protected virtual void ExecuteCellEditEnded(object param)
        {
            // An edit that ends on a row which has already left ItemsData does nothing.
            if (this.SelectedItem != null && !this.ItemsData.Contains(this.SelectedItem))
                return;

            // The form is updated only while neither the grid nor any row has errors.
            if (!this.CheckHasErrors())
            {
                this.UpdateForm();
            }

            this.SelectedItem?.EnsureShouldNotifyDataErrors();
            this.ClearErrors();
        }

        /// <summary>
        /// Scrolls to the row and begins editing its first cell.
        /// </summary>
        /// <param name="rowViewToSelect">The row.</param>
        protected virtual void ScrollRowIntoView(TRow rowViewToSelect)
        {
            this.Grid.ScrollIntoViewAsync(rowViewToSelect, element =>
            {
                if (element is GridViewRow gridRow)
                {
                    ((GridViewCell)gridRow.Cells[0]).BeginEdit();
                }
            });
        }

        protected virtual bool CanRemoveRow(object param)
        {
            // At least one row must remain unless AllowRemoveAllRows is set. With 1 row and the
            // flag off, the command is disabled.
            return this.ItemsData != null && (this.AllowRemoveAllRows || this.ItemsData.Count > 1) && this.SelectedItem != null;
        }

        /// <summary>
        /// Resets the error state of all rows and validates them.
        /// </summary>
        public void ClearAllRowsState()
        {
            if (this.ItemsData != null)
                CollectionExtensions2.ForEach<TRow>(this.ItemsData, p => { p.EnsureShouldNotifyDataErrors(); p.Validate(); });
        }

        /// <summary>
        /// Clears the errors of the rows that have any.
        /// </summary>
        public void ClearRowErrorsIfAny()
        {
            if (this.ItemsData != null)
                CollectionExtensions2.ForEach<TRow>(this.ItemsData, p =>
                {
                    if (p.HasErrors)
                    {
                        p.EnsureShouldNotifyDataErrors();
                    }
                });
        }

        /// <summary>
        /// Creates the new element.
        /// </summary>
        /// <param name="param">The parameter.</param>
        protected virtual void ExecuteAddNewRow(object param)
        {
            var newRow = this.CreateNewRow();
            this.AddRow(newRow);
            this.SelectedItem = newRow;
            this.ScrollRowIntoView(newRow);
        }

        /// <summary>Items collection item changed handler.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void HandleItemChanged(object sender, CollectionItemChangedEventArgs e)
        {
            this.OnItemChanged(e);
            this.NotifyErrorsChanged();
        }

        /// <summary>Items collection changed handler.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnItemsCollectionChanged(e);
            this.NotifyErrorsChanged();
        }

        /// <summary>Raises the refresh validation request.</summary>
        protected virtual void RaiseRequestRefreshValidState()
        {
            this.RequestRefreshValidState?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Determines whether the grid view cell should be validated.</summary>
        /// <param name="validatedValue">The validated value.</param>
        /// <param name="cell">The cell.</param>
        protected virtual bool ShouldValidateValue(object validatedValue, GridViewCell cell)
        {
            // A null value, for example from a missing path or a row that is not a TRow, is not
            // validated.
            return validatedValue != null;
        }

        /// <summary>Checks the processor model changing.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CheckProcessModelChanging(object sender, ModelChangedEventArgs e)
        {
            if (this.ItemsData == null)
                return;

            // Stops reacting to row changes while the project model is being replaced. RefreshView
            // subscribes again through ResetItemsEvents.
            this.ItemsData.CollectionChanged -= this.HandleCollectionChanged;
            this.ItemsData.ItemChanged -= this.HandleItemChanged;
        }

        private void ItemsData_ItemChanging(object sender, CollectionItemChangedEventArgs e)
        {
            this.OnItemChanging(e);
        }

        /// <summary>Selects the matching item when the grid is loaded.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void applyModelChanges_OnGrid_Loaded(object sender, RoutedEventArgs e)
        {
            this.SelectMatchingItem(this.SelectedItem);
        }

        /// <summary>
        /// Grid control cell validated event handler
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="GridViewCellValidatingEventArgs"/> instance containing the event data.</param>
        private void Grid_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            if (!this.ValidateLabelOnCellValidating &&
                String.Equals(e.Cell.Column.UniqueName, "Label"))
            {
                return;
            }

            // Rows that are not of type TRow give a null instance. The null-conditional calls
            // below then skip the copy, the setting and the validation.
            TRow instance = (e.Row.DataContext as TRow);

            // This returns early when the sender is the row itself, so the row is not validated
            // against itself.
            if ((object)instance == sender)
            {
                return;
            }

            // A row that is no longer in ItemsData, such as one removed while its cell was still
            // being edited, is not validated.
            if (instance != null && !this.ItemsData.Contains(instance))
            {
                return;
            }

            // Validation runs on a copy of the row, so a rejected value never reaches the bound
            // item. The copy is set and checked here, and the grid commits the real value only if
            // e.IsValid stays true.
            TRow validatedItem = (TRow)instance?.ModelCopy();

            object validatedValue = null;
            if (validatedItem != null && e.Cell.Column.UniqueName != null)
            {
                validatedValue = ReflectionHelper.GetPathValueWithIndexes(validatedItem, e.Cell.Column.UniqueName, true);
            }

            if (this.ShouldValidateValue(validatedValue, e.Cell) == false)
            {
                return;
            }

            // Pushes the text typed so far into its binding source, so the UnitValue binding below
            // reports conversion errors for the current text.
            if (e.EditingElement is CustomTextBox textBox)
            {
                BindingHelper.UpdateBindingSource(textBox, false);
            }

            BindingExpression bindingExp = ((FrameworkElement)e.EditingElement).GetBindingExpression(UnitValueTextBox.UnitValueProperty);

            if (bindingExp?.ValidationErrors != null)
            {
                // Errors that come from the item's own INotifyDataErrorInfo are left to the
                // copy-based check further down. Any other binding rule, such as a unit conversion
                // failure, rejects the cell at once with that rule's message.
                if (bindingExp.ValidationErrors.Any(t => !(t.RuleInError is NotifyDataErrorValidationRule)))
                {
                    (instance as NotifyPropertyChangedObjectWithValidation)?.ClearErrorsIfAny();

                    e.IsValid = false;
                    e.ErrorMessage = bindingExp.ValidationErrors.FirstOrDefault()?.ErrorContent?.ToString();

                    return;
                }
            }

            // The value is written to the copy only when it differs from the current one. If the
            // path cannot be set, the exception is written to the console and the copy is
            // validated with its old value.
            if (validatedValue != e.NewValue)
            {
                try
                {
                    ReflectionHelper.SetPathValueWithIndexes(validatedItem, e.Cell.Column.UniqueName, e.NewValue, true);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }
            }

            validatedItem?.Validate();

            // Errors are stored under the property name without its index. For example, a column
            // "Values[2]" is looked up as "Values".
            IList<string> errorsReported = (IList<string>)((INotifyDataErrorInfo)validatedItem)?.GetErrors(
                IsColumnWithArrayIndex(e.Cell.Column.UniqueName) ? GetColumnWithoutArrayIndex(e.Cell.Column.UniqueName) : e.Cell.Column.UniqueName);

            bool validationErrorExists = errorsReported != null && errorsReported.Count > 0;

            if (validationErrorExists)
            {
                e.IsValid = false;
                e.ErrorMessage = errorsReported.FirstOrDefault();
                // Selects the row that failed, so HasGridValidationErrors, which only looks at
                // SelectedItem, reflects this error.
                this.SelectedItem = instance;
                (instance as NotifyPropertyChangedObjectWithValidation)?.SetError(e.Cell.Column.UniqueName, e.ErrorMessage);
            }
            else
            {
                (instance as NotifyPropertyChangedObjectWithValidation)?.ClearErrorsIfAny();
            }

            this.NotifyErrorsChanged();
        }

        /// <summary>Grid row editing canceled handler.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Grid_EditCanceled(object sender, System.EventArgs e)
        {
            if (this.SelectedItem != null && !this.ItemsData.Contains(this.SelectedItem))
                return;

            this.SelectedItem?.EnsureShouldNotifyDataErrors();
            this.NotifyErrorsChanged();
        }

        /// <summary>Grid row deleting.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Grid_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // A derived panel's own handler of the same event may have removed the row already.
            if (e.Handled)
            {
                return;
            }

            // The grid's own delete is always cancelled. Deleting goes through the same checks as
            // the remove command, so rows that are in use are kept.
            e.Handled = true;
            e.Cancel = true;

            if (this.CanRemoveRow(null))
            {
                this.ExecuteRemoveRow(null);
            }
        }

        /// <summary>Determines whether column or its name is based on array.</summary>
        /// <param name="columnUniqueName">The column name.</param>
        private static bool IsColumnWithArrayIndex(string columnUniqueName)
        {
            // Matches a numeric index in brackets, such as "Loads[0]".
            var theRegex = @"\[\d+\]";
            return Regex.IsMatch(columnUniqueName, theRegex);
        }

        /// <summary>Gets the name of the column without array index.</summary>
        /// <param name="column">The column.</param>
        private static string GetColumnWithoutArrayIndex(string column)
        {
            // Only called after IsColumnWithArrayIndex matched, so a '[' is always present. For
            // example, "Loads[0]" becomes "Loads".
            var indexOfFirstBracket = column.IndexOf('[');
            return column.Substring(0, indexOfFirstBracket);
        }

        /// <summary>Validates the item selector or throw.</summary>
        private void validateItemSelectorOrThrow()
        {
            // ItemsSelector is null unless a derived panel overrides it. Reading or writing rows
            // needs it, so its absence fails at once.
            if (this.ItemsSelector == null)
                throw new InvalidOperationException((this.GetType().Name + ": ItemsSelector not defined").Localize());
        }

        private void AutoSizeColumns(object param)
        {
            try
            {
                // This keeps the widest column widths and turns the auto size toggle off.
                this.IsAutoSizeColumnWidthEnabled = false;
                this.Grid.ColumnsSizeMode = ColumnsSizeMode.MaintainMaxSize;
                this.Grid.KeepMaxWidthColumns();
            }
            catch (Exception e)
            {
                this.Services.ErrorsHandler.HandleUnexpectedException("Could not size columns".Localize(), e, new OperationSourceInfo(Strings.StringGrid));
            }
        }

        private void autosize_columns_based_on_cell_text_length(object param)
        {
            try
            {
                // Each call switches the mode. When it turns on, the columns are sized to their
                // content once. When it turns off, the sizing mode goes back to None.
                this.IsAutoSizeColumnWidthEnabled = !this.IsAutoSizeColumnWidthEnabled;

                if (this.IsAutoSizeColumnWidthEnabled)
                {
                    this.Grid.ColumnsSizeMode = ColumnsSizeMode.AdjustAutomatically;
                    this.Grid.AutoSizeColumns();
                }
                else
                {
                    this.Grid.ColumnsSizeMode = ColumnsSizeMode.None;
                }
            }
            catch (Exception e)
            {
                this.Services.ErrorsHandler.HandleUnexpectedException("Could not autosize columns".Localize(), e, new OperationSourceInfo(Strings.StringGrid));
            }
        }

        /// <summary>
        /// Handles the cell validated command.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void OnCellValidated(object param)
        {
            if (!this.CheckHasErrors())
            {
                this.UpdateForm();
            }
        }

        /// <summary>
        /// Handles the grid selection changed command.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void OnGridSelectionChanged(object param)
        {
            this.UpdateForm();
        }

        private void NotifyErrorsChanged()
        {
            this.RaiseRequestRefreshValidState();

            // The property change is raised on the application thread, because this can run from
            // grid events while a cell is still being committed.
            LayoutHelper.BeginInvokeOnApplicationThread(() => this.RaisePropertyChanged(nameof(this.HasGridValidationErrors)));
        }
    }
}
