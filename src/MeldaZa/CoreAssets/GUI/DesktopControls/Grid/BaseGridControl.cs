using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// The definitions grid: a grid view that knows how its columns are sized and whether any of
    /// its cells shows a validation error. It keeps column widths as state and draws nothing itself.
    /// </summary>
    public class BaseGridControl : GridControl
    {
        private readonly Dictionary<GridViewColumn, double> maxWidths = new Dictionary<GridViewColumn, double>();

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
    }
}
