using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// The definitions grid: a grid view that knows how its columns are sized and whether any of
    /// its cells shows a validation error. It keeps column widths as state and draws nothing itself.
    /// It hands its edit events to its view model's commands, and keeps the view model's selected
    /// items equal to its selected rows.
    /// </summary>
    public class BaseGridControl : GridControl
    {
        public static readonly DependencyProperty BeginningEditCommandProperty = DependencyProperty.Register(
            nameof(BeginningEditCommand), typeof(ICommand), typeof(BaseGridControl));

        public static readonly DependencyProperty CellValidatedCommandProperty = DependencyProperty.Register(
            nameof(CellValidatedCommand), typeof(ICommand), typeof(BaseGridControl));

        public static readonly DependencyProperty CellEditEndedCommandProperty = DependencyProperty.Register(
            nameof(CellEditEndedCommand), typeof(ICommand), typeof(BaseGridControl));

        public static readonly DependencyProperty BoundSelectedItemsProperty = DependencyProperty.Register(
            nameof(BoundSelectedItems), typeof(IList), typeof(BaseGridControl), new PropertyMetadata(OnBoundSelectedItemsChanged));

        private readonly Dictionary<GridViewColumn, double> maxWidths = new Dictionary<GridViewColumn, double>();

        private bool syncingSelection;

        /// <summary>
        /// Every definitions panel and grid-line table has a definitions view model as its
        /// DataContext, so the commands are bound here once; each event's args are the parameter.
        /// </summary>
        public BaseGridControl()
        {
            SetBinding(BeginningEditCommandProperty, nameof(BeginningEditCommand));
            SetBinding(CellValidatedCommandProperty, nameof(CellValidatedCommand));
            SetBinding(CellEditEndedCommandProperty, nameof(CellEditEndedCommand));
            BeginningEdit += (sender, e) => Execute(BeginningEditCommand, e);
            CellValidated += (sender, e) => Execute(CellValidatedCommand, e);
            CellEditEnded += (sender, e) => Execute(CellEditEndedCommand, e);
        }

        public ICommand BeginningEditCommand
        {
            get => (ICommand)GetValue(BeginningEditCommandProperty);
            set => SetValue(BeginningEditCommandProperty, value);
        }

        public ICommand CellValidatedCommand
        {
            get => (ICommand)GetValue(CellValidatedCommandProperty);
            set => SetValue(CellValidatedCommandProperty, value);
        }

        public ICommand CellEditEndedCommand
        {
            get => (ICommand)GetValue(CellEditEndedCommandProperty);
            set => SetValue(CellEditEndedCommandProperty, value);
        }

        /// <summary>
        /// The view model's selected items, kept equal to the selected rows both ways: a change of
        /// the selection fills it, and a change of its items selects them.
        /// </summary>
        public IList BoundSelectedItems
        {
            get => (IList)GetValue(BoundSelectedItemsProperty);
            set => SetValue(BoundSelectedItemsProperty, value);
        }

        public ColumnsSizeMode ColumnsSizeMode { get; set; }

        /// <summary>
        /// The width the columns were laid out for; a wider grid gives the extra width to the last
        /// visible column.
        /// </summary>
        public double ReferenceWidth { get; set; }

        public bool HasValidationErrors()
        {
            return System.Windows.Controls.Validation.GetHasError(this)
                || this.ChildrenOfType<DependencyObject>().Any(System.Windows.Controls.Validation.GetHasError);
        }

        /// <summary>
        /// Records each fixed-width column's width as the widest it has had.
        /// </summary>
        public void ApplyMaxWidthConstraints()
        {
            foreach (var column in Columns.Where(item => item.Width.UnitType == GridViewLengthUnitType.Pixel))
            {
                if (!maxWidths.TryGetValue(column, out var maxWidth) || column.Width.Value > maxWidth)
                {
                    maxWidths[column] = column.Width.Value;
                }
            }
        }

        /// <summary>
        /// Gives every column the widest width recorded for it.
        /// </summary>
        public void KeepMaxWidthColumns()
        {
            ApplyMaxWidthConstraints();
            foreach (var column in Columns)
            {
                if (maxWidths.TryGetValue(column, out var maxWidth))
                {
                    column.Width = maxWidth;
                }
            }
        }

        /// <summary>
        /// Sizes every visible column to its content.
        /// </summary>
        public void AutoSizeColumns()
        {
            foreach (var column in Columns.Where(item => item.IsVisible))
            {
                column.Width = new GridViewLength(1, GridViewLengthUnitType.Auto);
            }
        }

        /// <summary>
        /// Sizes the columns again for the current mode and <see cref="ReferenceWidth"/>.
        /// </summary>
        public void RefreshColumnWidths()
        {
            if (ColumnsSizeMode == ColumnsSizeMode.AdjustAutomatically)
            {
                AutoSizeColumns();
            }
            else if (ColumnsSizeMode == ColumnsSizeMode.MaintainMaxSize)
            {
                KeepMaxWidthColumns();
            }

            var lastColumn = Columns.LastOrDefault(item => item.IsVisible);
            if (lastColumn != null && ReferenceWidth > 0 && ActualWidth > ReferenceWidth)
            {
                lastColumn.Width = new GridViewLength(1, GridViewLengthUnitType.Star);
            }
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CopySelectedRows();
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// A new list that already holds items has them selected; an empty one takes the selected rows.
        /// </summary>
        private static void OnBoundSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (BaseGridControl)d;
            if (e.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= grid.BoundSelectedItems_CollectionChanged;
            }

            if (e.NewValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += grid.BoundSelectedItems_CollectionChanged;
            }

            if (grid.BoundSelectedItems?.Count > 0)
            {
                grid.SelectBoundItems();
            }
            else
            {
                grid.CopySelectedRows();
            }
        }

        private static void Execute(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private void BoundSelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectBoundItems();
        }

        /// <summary>
        /// Fills the bound list with the selected rows; the list's own change is not taken back.
        /// </summary>
        private void CopySelectedRows()
        {
            if (syncingSelection || BoundSelectedItems == null)
            {
                return;
            }

            syncingSelection = true;
            try
            {
                BoundSelectedItems.Clear();
                foreach (var item in SelectedItems)
                {
                    BoundSelectedItems.Add(item);
                }
            }
            finally
            {
                syncingSelection = false;
            }
        }

        /// <summary>
        /// Selects the bound list's rows (those the grid shows); the grid's own selection change is
        /// not copied back.
        /// </summary>
        private void SelectBoundItems()
        {
            if (syncingSelection)
            {
                return;
            }

            syncingSelection = true;
            try
            {
                SelectedItems.Clear();
                foreach (var item in BoundSelectedItems.Cast<object>().Where(Items.Contains))
                {
                    SelectedItems.Add(item);
                }
            }
            finally
            {
                syncingSelection = false;
            }
        }
    }
}
