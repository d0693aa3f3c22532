using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TextReportInternals;
using ReportFramework;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Tabular.TelerikGrid
{
    /// <summary>
    /// How a table is rendered: Prerender prepares it off the application thread, Render builds the
    /// controls on the application thread.
    /// </summary>
    public enum RenderMode
    {
        Prerender,
        Render
    }

    /// <summary>Whether the critical (failed) rows of a table are highlighted, and in which colour.</summary>
    public sealed class CriticalItemsOptions
    {
        public bool Highlight { get; set; }

        public Color HighlightColor { get; set; }
    }

    /// <summary>One finished table: its title, header rows, rows and column widths.</summary>
    public sealed class GridTable
    {
        public GridTable(string title, int headerRowCount, IReadOnlyList<ReportTableRow> rows, int[] pixelWidths)
        {
            Title = title;
            HeaderRowCount = headerRowCount;
            Rows = rows;
            PixelWidths = pixelWidths;
        }

        public string Title { get; }

        public int HeaderRowCount { get; }

        public IReadOnlyList<ReportTableRow> Rows { get; }

        /// <summary>Column widths in pixels; null for automatic widths.</summary>
        public int[] PixelWidths { get; }
    }

    /// <summary>
    /// Shows the tables of a results option as grids of cells; the view is made on the application
    /// thread when first read.
    /// </summary>
    public sealed class TelerikGridRenderer
    {
        private StackPanel view;

        public TelerikGridRenderer(Deformatter deformatter)
        {
            Deformatter = deformatter;
        }

        /// <summary>Turns the report markup of the cells into plain text.</summary>
        public Deformatter Deformatter { get; }

        public bool IsGridSortable { get; set; }

        public RenderMode RenderMode { get; set; }

        /// <summary>True while nothing is shown.</summary>
        public bool IsEmpty { get; private set; } = true;

        public StackPanel View => view ?? (view = new StackPanel());

        /// <summary>Removes the shown tables.</summary>
        public void ClearContent()
        {
            View.Children.Clear();
            IsEmpty = true;
        }

        /// <summary>Shows the tables, one under the other, each under its title.</summary>
        public void Show(IEnumerable<GridTable> tables)
        {
            ClearContent();
            foreach (GridTable table in tables)
            {
                if (!string.IsNullOrWhiteSpace(table.Title))
                {
                    View.Children.Add(new TextBlock { Text = table.Title, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 8, 2, 4) });
                }
                View.Children.Add(CreateGrid(table));
            }
            IsEmpty = false;
        }

        /// <summary>Keeps the tables within the width available to them.</summary>
        public void AdjustColumnWidth(double availableWidth)
        {
            if (availableWidth > 0)
            {
                View.MaxWidth = availableWidth;
            }
        }

        private static Grid CreateGrid(GridTable table)
        {
            var grid = new Grid { HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(2) };
            int columnCount = Math.Max(1, table.Rows.Select(r => r.Cells.Sum(c => Math.Max(1, c.Merge))).DefaultIfEmpty(1).Max());
            for (int i = 0; i < columnCount; i++)
            {
                GridLength width = table.PixelWidths != null && i < table.PixelWidths.Length && table.PixelWidths[i] > 0
                    ? new GridLength(table.PixelWidths[i])
                    : GridLength.Auto;
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            }
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                int column = 0;
                foreach (ReportTableCell cell in table.Rows[rowIndex].Cells)
                {
                    int span = Math.Max(1, cell.Merge);
                    var text = new TextBlock
                    {
                        Text = cell.Value?.Trim() ?? string.Empty,
                        Margin = new Thickness(3, 1, 3, 1),
                        FontWeight = cell.IsHeaderCell || rowIndex < table.HeaderRowCount ? FontWeights.Bold : FontWeights.Normal,
                        TextAlignment = cell.Alignment == Aspose.Words.ParagraphAlignment.Right ? TextAlignment.Right
                            : cell.Alignment == Aspose.Words.ParagraphAlignment.Center ? TextAlignment.Center : TextAlignment.Left,
                    };
                    var border = new Border { BorderBrush = Brushes.LightGray, BorderThickness = new Thickness(0.5), Child = text };
                    Grid.SetRow(border, rowIndex);
                    Grid.SetColumn(border, Math.Min(column, columnCount - 1));
                    Grid.SetColumnSpan(border, span);
                    grid.Children.Add(border);
                    column += span;
                }
            }
            return grid;
        }
    }

    /// <summary>
    /// Base of the grid builders of the results tables: collects the tables of the report
    /// definition, ready to be shown by a TelerikGridRenderer.
    /// </summary>
    public abstract class GridRendererBase : ReportVisitorBase
    {
        private readonly List<GridTable> tables = new List<GridTable>();

        protected GridRendererBase(TelerikGridRenderer gridRenderer)
        {
            GridRenderer = gridRenderer;
        }

        public TelerikGridRenderer GridRenderer { get; }

        public CriticalItemsOptions CriticalItemsOptions { get; set; } = new CriticalItemsOptions();

        /// <summary>The tables collected by the last PreGenerateReportTable.</summary>
        public IReadOnlyList<GridTable> Tables => tables;

        /// <summary>Collects the tables of the definition again; runs off the application thread.</summary>
        public void PreGenerateReportTable()
        {
            ResetTables();
            WriteSections();
        }

        protected virtual void ResetTables()
        {
            tables.Clear();
        }

        /// <summary>Collects the table of one section.</summary>
        protected virtual void RenderGrid(GridRenderArgs args)
        {
            if (args.IsNoteOnly)
            {
                return;
            }
            var builder = new GridTableBuilder(GridRenderer?.Deformatter);
            args.Table.Accept(builder);
            int[] pixelWidths = GetColumnWidths(args.Table);
            foreach (GridTableWriter writer in builder.Writers)
            {
                tables.Add(new GridTable(args.Header?.HeaderPath, writer.HeaderRowCount, writer.TableRows.ToList(), pixelWidths));
            }
        }

        protected override void WriteSection(GridRenderArgs section)
        {
            RenderGrid(section);
        }

        protected override void WriteTable(string name, GridRowData table)
        {
            RenderGrid(new GridRenderArgs(new ReportHeading { HeaderPath = name }, table, null));
        }

        /// <summary>Hands out the writers of the tables one section writes.</summary>
        private sealed class GridTableBuilder : DocumentBuilder2
        {
            private readonly Deformatter deformatter;

            public GridTableBuilder(Deformatter deformatter)
            {
                this.deformatter = deformatter;
            }

            public List<GridTableWriter> Writers { get; } = new List<GridTableWriter>();

            public override TableWriter CreateWriter(int headerRowCount, params double[] columnWidths)
            {
                var writer = new GridTableWriter(deformatter, headerRowCount, columnWidths);
                Writers.Add(writer);
                return writer;
            }
        }

        /// <summary>Keeps the rows of one table.</summary>
        private sealed class GridTableWriter : RecordingTableWriter
        {
            public GridTableWriter(Deformatter deformatter, int headerRowCount, params double[] columnWidths)
                : base(deformatter, headerRowCount, columnWidths)
            {
            }

            public IEnumerable<ReportTableRow> TableRows => WrittenRows;
        }
    }
}
