// Stand-in for Telerik UI for WPF grid view (Telerik.Windows.Controls RadGridView, DataControl,
// columns, column groups, lengths and edit event args; Telerik.Windows.Controls.GridView cells,
// rows and the data control): a WPF DataGrid that shows the declared columns, or one generated
// column per property of the rows when none is declared, and lists both in Columns. Selection,
// editing and deleting are the DataGrid's own, and raise SelectionChanged, BeginningEdit,
// CellValidating, CellValidated, CellEditEnded, EditCanceled and Deleting; as in the real grid, a
// committed cell writes its item and an edit is committed when focus leaves the grid. Column groups
// are kept but not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
	public class DataControl : DataGrid
	{
		public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			SelectionChanged?.Invoke(this, new SelectionChangeEventArgs());
		}
	}

	public class SelectionChangeEventArgs : RadRoutedEventArgs
	{
	}

	public class RadGridView : GridViewDataControl
	{
	}

	public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
	{
		public void AddRange(IEnumerable<GridViewColumn> columns)
		{
			foreach (var column in columns)
				Add(column);
		}
	}

	/// <summary>A column of the grid, shown by its DataGrid column (a text column unless the DataGrid generated it).</summary>
	public class GridViewColumn : DependencyObject
	{
		private string uniqueName;

		/// <summary>A column that is not a data column has no editor, so its cells are not edited, as in the real grid.</summary>
		public GridViewColumn() => DataGridColumn.IsReadOnly = !(this is GridViewDataColumn);

		internal DataGridColumn DataGridColumn { get; set; } = new DataGridTextColumn();

		public object Header
		{
			get => DataGridColumn.Header;
			set => DataGridColumn.Header = value;
		}

		public string UniqueName
		{
			get => uniqueName ?? (this as GridViewDataColumn)?.DataMemberBinding?.Path?.Path;
			set => uniqueName = value;
		}

		public GridViewLength Width
		{
			get => new GridViewLength(DataGridColumn.Width.Value, DataGridColumn.Width.IsStar ? GridViewLengthUnitType.Star
				: DataGridColumn.Width.IsAbsolute ? GridViewLengthUnitType.Pixel : GridViewLengthUnitType.Auto);
			set => DataGridColumn.Width = new DataGridLength(value.Value, value.UnitType == GridViewLengthUnitType.Star ? DataGridLengthUnitType.Star
				: value.UnitType == GridViewLengthUnitType.Pixel ? DataGridLengthUnitType.Pixel : DataGridLengthUnitType.Auto);
		}

		public double MinWidth
		{
			get => DataGridColumn.MinWidth;
			set => DataGridColumn.MinWidth = value;
		}

		public bool IsVisible
		{
			get => DataGridColumn.Visibility == Visibility.Visible;
			set => DataGridColumn.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
		}

		public bool IsFilterable { get; set; } = true;

		public bool IsSortable
		{
			get => DataGridColumn.CanUserSort;
			set => DataGridColumn.CanUserSort = value;
		}

		public string ColumnGroupName { get; set; }

		public Style CellStyle { get; set; }

		public Style HeaderCellStyle { get; set; }

		public TextAlignment HeaderTextAlignment { get; set; }
	}

	public class GridViewDataColumn : GridViewColumn
	{
		private Binding dataMemberBinding;

		public Binding DataMemberBinding
		{
			get => dataMemberBinding;
			set => ((DataGridBoundColumn)DataGridColumn).Binding = dataMemberBinding = value;
		}
	}

	public class GridViewColumnGroup : DependencyObject
	{
		public string Name { get; set; }

		public object Header { get; set; }

		public Style HeaderStyle { get; set; }

		public ObservableCollection<GridViewColumnGroup> ChildGroups { get; } = new ObservableCollection<GridViewColumnGroup>();
	}

	public enum GridViewLengthUnitType
	{
		Auto,
		Pixel,
		Star,
	}

	public struct GridViewLength
	{
		public GridViewLength(double value, GridViewLengthUnitType unitType)
		{
			Value = value;
			UnitType = unitType;
		}

		public double Value { get; }

		public GridViewLengthUnitType UnitType { get; }

		public static implicit operator GridViewLength(double pixels) => new GridViewLength(pixels, GridViewLengthUnitType.Pixel);
	}

	public class GridViewDeletingEventArgs : EventArgs
	{
		public GridViewDeletingEventArgs(IEnumerable<object> items)
		{
			Items = items.ToList();
		}

		public IEnumerable<object> Items { get; }

		public bool Cancel { get; set; }

		public bool Handled { get; set; }
	}

	public class GridViewCellEditEndedEventArgs : EventArgs
	{
		public GridViewCellEditEndedEventArgs(GridViewCell cell, GridViewEditAction editAction, object oldData, object newData)
		{
			Cell = cell;
			EditAction = editAction;
			OldData = oldData;
			NewData = newData;
		}

		public GridViewCell Cell { get; }

		public GridViewEditAction EditAction { get; }

		public object OldData { get; }

		public object NewData { get; }

		public T GetDataItem<T>() where T : class => Cell?.DataContext as T;
	}
}

namespace Telerik.Windows.Controls.GridView
{
	public class GridViewDataControl : DataControl
	{
		public GridViewDataControl()
		{
			// The real grid's defaults: columns sized to their cells, and no row for adding items.
			ColumnWidth = DataGridLength.Auto;
			CanUserAddRows = false;
			Columns.CollectionChanged += OnColumnsChanged;
			base.Columns.CollectionChanged += OnDataGridColumnsChanged;
		}

		/// <summary>The declared columns, then the generated ones; each is shown by its DataGrid column.</summary>
		public new GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

		public ObservableCollection<GridViewColumnGroup> ColumnGroups { get; } = new ObservableCollection<GridViewColumnGroup>();

		/// <summary>The cell whose edit is ending, kept from CellEditEnding until its commit or cancel has run.</summary>
		private (GridViewCell Cell, DataGridCell Container, DataGridEditAction Action, PropertyDescriptor Property, object Source, object OldValue) endingEdit;

		/// <summary>The cell whose BeginningEdit was raised and whose CellEditEnded is still to come.</summary>
		private GridViewCell openEdit;

		public GridViewRow RowInEditMode => ItemContainerGenerator.ContainerFromItem(CurrentItem) is GridViewRow row && row.IsEditing ? row : null;

		public new event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;

		public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;

		public event EventHandler<GridViewCellValidatedEventArgs> CellValidated;

		public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;

		public event EventHandler<GridViewDeletingEventArgs> Deleting;

		public event EventHandler EditCanceled;

		public void ScrollIndexIntoView(int index, GridViewColumn column)
		{
			if (index >= 0 && index < Items.Count)
				ScrollIntoView(Items[index], column.DataGridColumn);
		}

		/// <summary>The callback runs after layout (Loaded priority), so the row of a just added item exists.</summary>
		public void ScrollIntoViewAsync(object item, Action<FrameworkElement> scrollFinishedCallback)
		{
			ScrollIntoView(item);
			Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
				scrollFinishedCallback?.Invoke(ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)));
		}

		public void InvalidateScrollbarsAsync()
			=> Dispatcher.BeginInvoke(new Action(InvalidateMeasure));

		/// <summary>Commits the cell and row being edited, as the real grid does; false when one stays invalid.</summary>
		public new bool CommitEdit() => CommitEdit(DataGridEditingUnit.Row, true);

		/// <summary>Cancels the cell and row being edited, as the real grid does.</summary>
		public new bool CancelEdit() => CancelEdit(DataGridEditingUnit.Row);

		protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

		/// <summary>A cell about to enter edit mode raises BeginningEdit, unless a DataGrid handler cancelled it.</summary>
		protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
		{
			base.OnBeginningEdit(e);
			if (e.Cancel)
				return;
			openEdit = new GridViewCell { Owner = this, Column = Columns.First(column => column.DataGridColumn == e.Column), DataContext = e.Row.Item };
			BeginningEdit?.Invoke(this, new GridViewBeginningEditRoutedEventArgs());
		}

		/// <summary>
		/// A committed cell is first validated by the CellValidating handlers with the editor's value,
		/// then CellValidated is raised; one that is not valid stays in edit mode. The bound value
		/// before the edit is kept for CellEditEnded. A valid value is written to the item now, as the
		/// real grid does: the cell's binding is in the row's binding group, which would write it only
		/// when the row commits (not on Tab or a click on another cell of the row).
		/// </summary>
		protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
		{
			base.OnCellEditEnding(e);
			if (e.Cancel)
				return;
			var editorProperty = e.EditingElement is TextBox ? TextBox.TextProperty
				: e.EditingElement is ToggleButton ? ToggleButton.IsCheckedProperty : Selector.SelectedItemProperty;
			var binding = e.EditingElement.GetBindingExpression(editorProperty);
			var property = binding?.ResolvedSource == null ? null : TypeDescriptor.GetProperties(binding.ResolvedSource)[binding.ResolvedSourcePropertyName];
			var oldValue = property?.GetValue(binding.ResolvedSource);
			var cell = new GridViewCell { Owner = this, Column = Columns.First(column => column.DataGridColumn == e.Column), DataContext = e.Row.Item };
			if (e.EditAction == DataGridEditAction.Commit)
			{
				// As in the real grid the value comes in the bound property's type: valid text is converted, other text is kept.
				var newValue = e.EditingElement.GetValue(editorProperty);
				var converter = property?.Converter;
				if (newValue is string text && converter != null && converter.IsValid(text))
					newValue = converter.ConvertFromInvariantString(text);
				var args = new GridViewCellValidatingEventArgs(cell, (GridViewRow)e.Row, e.EditingElement, newValue);
				CellValidating?.Invoke(this, args);
				e.Cancel = !args.IsValid;
				CellValidated?.Invoke(this, new GridViewCellValidatedEventArgs());
			}
			if (e.Cancel)
				return;
			// Kept before the item is written, so rows reset by that change do not drop this edit.
			endingEdit = (cell, e.EditingElement.ParentOfType<DataGridCell>(), e.EditAction, property, binding?.ResolvedSource, oldValue);
			if (e.EditAction == DataGridEditAction.Commit)
				binding?.UpdateSource();
		}

		protected override void OnExecutedCommitEdit(ExecutedRoutedEventArgs e)
		{
			base.OnExecutedCommitEdit(e);
			RaiseCellEditEnded();
		}

		protected override void OnExecutedCancelEdit(ExecutedRoutedEventArgs e)
		{
			base.OnExecutedCancelEdit(e);
			RaiseCellEditEnded();
			EditCanceled?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// As in the real grid, an edit is committed when keyboard focus leaves the grid, or cancelled
		/// when the commit is refused. A drop-down editor's popup is not in the grid's visual tree but
		/// counts as inside it.
		/// </summary>
		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			if (!IsKeyboardFocusWithin && RowInEditMode != null && !IsInGrid(Keyboard.FocusedElement as DependencyObject) && !CommitEdit())
				CancelEdit();
		}

		/// <summary>
		/// An edit whose row is reset or removed is dropped with no commit or cancel of the DataGrid
		/// (its collection view cancels the row's edit): it ends with Cancel, its values not known.
		/// </summary>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			var edit = openEdit;
			if (edit != null && endingEdit.Container == null && (e.Action == NotifyCollectionChangedAction.Reset || e.OldItems?.Contains(edit.DataContext) == true))
			{
				openEdit = null;
				CellEditEnded?.Invoke(this, new GridViewCellEditEndedEventArgs(edit, GridViewEditAction.Cancel, null, null));
			}
		}

		/// <summary>The Delete key removes the selected rows unless a Deleting handler cancels or handles it.</summary>
		protected override void OnExecutedDelete(ExecutedRoutedEventArgs e)
		{
			var args = new GridViewDeletingEventArgs(SelectedItems.Cast<object>());
			Deleting?.Invoke(this, args);
			if (args.Cancel || args.Handled)
				e.Handled = true;
			else
				base.OnExecutedDelete(e);
		}

		/// <summary>
		/// Once the cell whose edit was ending has left edit mode (its value committed or reverted),
		/// CellEditEnded gets the bound values before and after the edit.
		/// </summary>
		private void RaiseCellEditEnded()
		{
			var edit = endingEdit;
			endingEdit = default;
			if (edit.Container != null && !edit.Container.IsEditing)
			{
				openEdit = null;
				var editAction = edit.Action == DataGridEditAction.Commit ? GridViewEditAction.Commit : GridViewEditAction.Cancel;
				CellEditEnded?.Invoke(this, new GridViewCellEditEndedEventArgs(edit.Cell, editAction, edit.OldValue, edit.Property?.GetValue(edit.Source)));
			}
		}

		/// <summary>Whether the element is in the grid; a popup's content joins it through the popup, its logical parent.</summary>
		private bool IsInGrid(DependencyObject element)
		{
			while (element != null && element != this)
				element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
			return element != null;
		}

		/// <summary>A declared column is shown and ends the generation of columns, as in the real grid.</summary>
		private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
				base.Columns.Clear();
			foreach (GridViewColumn column in e.OldItems ?? new GridViewColumn[0])
			{
				if (!column.DataGridColumn.IsAutoGenerated)
					base.Columns.Remove(column.DataGridColumn);
			}
			foreach (GridViewColumn column in e.NewItems ?? new GridViewColumn[0])
			{
				if (!column.DataGridColumn.IsAutoGenerated)
				{
					AutoGenerateColumns = false;
					base.Columns.Add(column.DataGridColumn);
				}
			}
		}

		/// <summary>Each column the DataGrid generates for a property of the rows is listed in Columns, named by the property.</summary>
		private void OnDataGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			foreach (DataGridColumn column in e.OldItems ?? new DataGridColumn[0])
			{
				if (column.IsAutoGenerated)
					Columns.Remove(Columns.First(item => item.DataGridColumn == column));
			}
			foreach (DataGridColumn column in e.NewItems ?? new DataGridColumn[0])
			{
				if (column.IsAutoGenerated)
					Columns.Add(new GridViewDataColumn { DataGridColumn = column, UniqueName = column.SortMemberPath });
			}
		}
	}

	/// <summary>The grid's row container; its cells are those of the grid's columns.</summary>
	public class GridViewRow : DataGridRow
	{
		public IList<GridViewCell> Cells
		{
			get
			{
				var grid = (GridViewDataControl)ItemsControl.ItemsControlFromItemContainer(this);
				return grid.Columns.Select(column => new GridViewCell { Owner = grid, Column = column, DataContext = Item }).ToList();
			}
		}
	}

	/// <summary>A cell of the grid: the column and the row's item.</summary>
	public class GridViewCell : ContentControl
	{
		internal GridViewDataControl Owner { get; set; }

		public GridViewColumn Column { get; set; }

		public void BeginEdit()
		{
			Owner.CurrentCell = new DataGridCellInfo(DataContext, Column.DataGridColumn);
			Owner.BeginEdit();
		}
	}

	public class GridViewScrollViewer : ScrollViewer
	{
	}

	public enum GridViewEditAction
	{
		Cancel,
		Commit,
	}

	public class GridViewBeginningEditRoutedEventArgs : EventArgs
	{
	}

	public class GridViewCellValidatedEventArgs : EventArgs
	{
	}

	public class GridViewCellValidatingEventArgs : EventArgs
	{
		public GridViewCellValidatingEventArgs(GridViewCell cell, GridViewRow row, FrameworkElement editingElement, object newValue)
		{
			Cell = cell;
			Row = row;
			EditingElement = editingElement;
			NewValue = newValue;
		}

		public GridViewCell Cell { get; }

		public GridViewRow Row { get; }

		public FrameworkElement EditingElement { get; }

		public object NewValue { get; }

		public bool IsValid { get; set; } = true;

		public string ErrorMessage { get; set; }
	}
}
