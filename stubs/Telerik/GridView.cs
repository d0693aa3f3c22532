// Stand-in for Telerik UI for WPF grid view (Telerik.Windows.Controls RadGridView, DataControl,
// columns, column groups, lengths and edit event args; Telerik.Windows.Controls.GridView cells,
// rows and the data control): an ItemsControl that keeps its columns, column groups, selection,
// current item and edit state, and raises the grid events. It draws no cells.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
	public class DataControl : ItemsControl
	{
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
			nameof(SelectedItem), typeof(object), typeof(DataControl),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

		public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
			nameof(CurrentItem), typeof(object), typeof(DataControl), new PropertyMetadata(null));

		public object SelectedItem
		{
			get => GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}

		public object CurrentItem
		{
			get => GetValue(CurrentItemProperty);
			set => SetValue(CurrentItemProperty, value);
		}

		public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

		private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (DataControl)d;
			control.SelectionChanged?.Invoke(control, new SelectionChangeEventArgs());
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

	public class GridViewColumn : DependencyObject
	{
		private string uniqueName;

		public object Header { get; set; }

		public string UniqueName
		{
			get => uniqueName ?? (this as GridViewDataColumn)?.DataMemberBinding?.Path?.Path;
			set => uniqueName = value;
		}

		public GridViewLength Width { get; set; } = new GridViewLength(1, GridViewLengthUnitType.Auto);

		public double MinWidth { get; set; } = 20;

		public bool IsVisible { get; set; } = true;

		public bool IsFilterable { get; set; } = true;

		public bool IsSortable { get; set; } = true;

		public string ColumnGroupName { get; set; }

		public Style CellStyle { get; set; }

		public Style HeaderCellStyle { get; set; }

		public TextAlignment HeaderTextAlignment { get; set; }
	}

	public class GridViewDataColumn : GridViewColumn
	{
		public Binding DataMemberBinding { get; set; }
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
		private GridViewRow rowInEditMode;

		public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

		public ObservableCollection<GridViewColumnGroup> ColumnGroups { get; } = new ObservableCollection<GridViewColumnGroup>();

		public GridViewRow RowInEditMode => rowInEditMode;

		public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;

		public event EventHandler<GridViewDeletingEventArgs> Deleting;

		public event EventHandler EditCanceled;

		public void ScrollIntoView(object item)
		{
			if (ItemContainerGenerator.ContainerFromItem(item) is FrameworkElement container)
				container.BringIntoView();
		}

		public void ScrollIndexIntoView(int index, GridViewColumn column)
		{
			if (index >= 0 && index < Items.Count)
				ScrollIntoView(Items[index]);
		}

		public void ScrollIntoViewAsync(object item, Action<FrameworkElement> scrollFinishedCallback)
		{
			ScrollIntoView(item);
			Dispatcher.BeginInvoke(new Action(() =>
				scrollFinishedCallback?.Invoke(ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)));
		}

		public void InvalidateScrollbarsAsync()
			=> Dispatcher.BeginInvoke(new Action(InvalidateMeasure));

		internal void BeginEdit(GridViewRow row) => rowInEditMode = row;

		public bool CommitEdit()
		{
			rowInEditMode = null;
			return true;
		}

		public bool CancelEdit()
		{
			if (rowInEditMode == null)
				return false;
			rowInEditMode = null;
			EditCanceled?.Invoke(this, EventArgs.Empty);
			return true;
		}
	}

	public class GridViewRow : Control
	{
		public IList<GridViewCell> Cells { get; } = new List<GridViewCell>();
	}

	public class GridViewCell : ContentControl
	{
		public GridViewColumn Column { get; set; }

		public void BeginEdit()
		{
			this.ParentOfType<GridViewDataControl>()?.BeginEdit(this.ParentOfType<GridViewRow>());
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
