using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aspose.Words;
using Pagination;
using TextReportInternals;

namespace ReportFramework
{
    /// <summary>
    /// A report part that writes itself into whatever output the builder stands for.
    /// </summary>
    public interface GridRowData
    {
        void Accept(DocumentBuilder2 builder);
    }

    /// <summary>
    /// Base of the report tables: the table writes its rows through the builder it is given.
    /// </summary>
    public abstract class ReportTableBase : GridRowData
    {
        public abstract void WriteTable(DocumentBuilder2 builder);

        public void Accept(DocumentBuilder2 builder)
        {
            WriteTable(builder);
        }
    }

    /// <summary>
    /// Output side of a report: hands out table writers for one output kind (text, Word/PDF,
    /// CSV, Excel). A table is finished when its writer is disposed.
    /// </summary>
    public abstract class DocumentBuilder2
    {
        /// <summary>The first argument is the number of header rows, the widths are relative.</summary>
        public abstract TableWriter CreateWriter(int headerRowCount, params double[] columnWidths);

        public TableWriter StartTable(int headerRowCount, double[] columnWidths) => CreateWriter(headerRowCount, columnWidths);

        public TableWriter CreateComponent(int headerRowCount, double[] columnWidths) => CreateWriter(headerRowCount, columnWidths);

        public TableWriter CreateTableWriter(int headerRowCount, double[] columnWidths) => CreateWriter(headerRowCount, columnWidths);

        public TableWriter AddTable(int headerRowCount = 2, params double[] columnWidths) => CreateWriter(headerRowCount, columnWidths);

        public TableWriter InsertReportTable(int headerRowCount, double[] columnWidths) => CreateWriter(headerRowCount, columnWidths);
    }

    /// <summary>
    /// Writes table cells left to right; a row is complete when its cells span all columns, and the
    /// next cell starts a new row. Alignment is kept per column.
    /// </summary>
    public abstract class TableWriter : IDisposable
    {
        private readonly ParagraphAlignment[] alignments;
        private bool disposed;

        protected TableWriter(int headerRowCount, params double[] columnWidths)
        {
            ColumnWidths = columnWidths ?? new double[0];
            HeaderRowCount = headerRowCount;
            alignments = new ParagraphAlignment[Math.Max(1, ColumnWidths.Length)];
            HtmlColumns = new bool[alignments.Length];
        }

        public double[] ColumnWidths { get; }

        public int ColumnCount => alignments.Length;

        /// <summary>Number of header rows.</summary>
        public int HeaderRowCount { get; }

        /// <summary>Number of column positions written so far.</summary>
        public int WrittenColumnCount { get; private set; }

        public int CurrentRowIndex { get; private set; }

        public int CurrentCellIndex { get; private set; }

        public bool[] HtmlColumns { get; }

        public CellStyle CurrentStyle { get; } = new CellStyle();

        public int NumberOfBoldHeaderRows { get; set; }

        public float? WidthPercent { get; set; }

        public bool EnforceTableAlignment { get; set; }

        public Aspose.Words.Tables.TableAlignment TableAlignment { get; set; }

        public float PreferredWidth { get; set; }

        public AutoSizeMode AutoSizeMode { get; set; }

        public bool IsHeaderRow => CurrentRowIndex < HeaderRowCount;

        /// <summary>Writes a cell that spans <paramref name="merge"/> columns.</summary>
        public abstract void WriteSpanningCell(int merge, ParagraphAlignment alignment, string text);

        public virtual void WriteSpanningCell(int merge, ParagraphAlignment alignment, params string[] texts)
        {
            WriteSpanningCell(merge, alignment, string.Join(string.Empty, texts));
        }

        /// <summary>Writes one cell with the column's style.</summary>
        protected abstract void WriteStyledCell(CellStyle style, string text);

        /// <summary>Called before every cell; a new row starts when the cell index is back at 0.</summary>
        protected virtual void BeforeCell()
        {
        }

        /// <summary>Moves the position on by the span of the cell just written.</summary>
        protected void AdvancePosition(int merge)
        {
            merge = Math.Max(1, merge);
            WrittenColumnCount += merge;
            CurrentCellIndex += merge;
            if (CurrentCellIndex >= ColumnCount)
            {
                CurrentCellIndex = 0;
                CurrentRowIndex++;
            }
        }

        /// <summary>Called once when the writer is disposed: the table is complete.</summary>
        protected virtual void OnClosed()
        {
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                OnClosed();
            }
        }

        // Single cells.
        public void AddCell(string text)
        {
            BeforeCell();
            CurrentStyle.HorizontalAlignment = alignments[CurrentCellIndex];
            WriteStyledCell(CurrentStyle, text ?? string.Empty);
        }

        public void WriteCell(string text) => AddCell(text);

        public void NewTableCell(string text) => AddCell(text);

        public void AddSubCell(string text) => AddCell(text);

        public void AddDataCell(object value) => AddCell(Convert.ToString(value, CultureInfo.InvariantCulture));

        public void FillSplitterCell(string text) => AddCell(text);

        // Several cells in a row.
        public void AddCells(params string[] texts)
        {
            foreach (string text in texts)
            {
                AddCell(text);
            }
        }

        public void AddCell(params string[] texts) => AddCells(texts);

        public void WriteRow(params string[] texts) => AddCells(texts);

        public void AddRow(params string[] texts) => AddCells(texts);

        public void FillCells(params string[] texts) => AddCells(texts);

        public void AddHeaderRow(params string[] texts) => AddCells(texts);

        public void AddRowWithContent(params object[] contents)
        {
            AddCells(contents.Select(c => Convert.ToString(c, CultureInfo.InvariantCulture)).ToArray());
        }

        // Cells spanning several columns.
        public void WriteMergedCells(int merge, ParagraphAlignment alignment, string text) => PutMerged(merge, alignment, text);

        public void WriteIndexCell(int merge, ParagraphAlignment alignment, string text) => PutMerged(merge, alignment, text);

        public void AddMergedCell(int merge, ParagraphAlignment alignment, string text) => PutMerged(merge, alignment, text);

        public void AddMergedHeaderRow(int merge, ParagraphAlignment alignment, string text) => PutMerged(merge, alignment, text);

        /// <summary>One cell over the rest of the row.</summary>
        public void AddRow(ParagraphAlignment alignment, string text) => PutMerged(ColumnCount - CurrentCellIndex, alignment, text);

        public void FillRestOfRow(params string[] texts) => FillRestOfRow(ParagraphAlignment.Center, texts);

        public void FillRestOfRow(ParagraphAlignment alignment, params string[] texts)
        {
            PutMerged(ColumnCount - CurrentCellIndex, alignment, string.Join(string.Empty, texts));
        }

        /// <summary>Completes the current row with empty cells, or writes an empty row.</summary>
        public void AddFiller()
        {
            int count = CurrentCellIndex == 0 ? ColumnCount : ColumnCount - CurrentCellIndex;
            for (int i = 0; i < count; i++)
            {
                AddCell(string.Empty);
            }
        }

        private void PutMerged(int merge, ParagraphAlignment alignment, string text)
        {
            BeforeCell();
            WriteSpanningCell(Math.Max(1, Math.Min(merge, ColumnCount - CurrentCellIndex)), alignment, text ?? string.Empty);
        }

        // Alignment of columns: no column given means every column.
        public void SetColumnsAlignment(ParagraphAlignment alignment, params int[] columns)
        {
            if (columns == null || columns.Length == 0)
            {
                for (int i = 0; i < alignments.Length; i++)
                {
                    alignments[i] = alignment;
                }
                return;
            }
            foreach (int column in columns)
            {
                if (column >= 0 && column < alignments.Length)
                {
                    alignments[column] = alignment;
                }
            }
        }

        public void BeginRow(ParagraphAlignment alignment, params int[] columns) => SetColumnsAlignment(alignment, columns);

        public void AddRow(ParagraphAlignment alignment, params int[] columns) => SetColumnsAlignment(alignment, columns);

        public void SetParagraphAlignment(ParagraphAlignment alignment) => SetColumnsAlignment(alignment);

        public void AlignParagraph(ParagraphAlignment alignment) => SetColumnsAlignment(alignment);

        public void ApplyTextAlignment(ParagraphAlignment alignment) => SetColumnsAlignment(alignment);

        public void SetAlignment(ParagraphAlignment alignment) => SetColumnsAlignment(alignment);

        // Looks of the table: shading and borders only show in the Word/PDF output.
        public void ApplyColumnStyle(CellStyle style, params int[] columns)
        {
        }

        public void AddMarkedRow(CellStyle style, params int[] columns) => ApplyColumnStyle(style, columns);

        public void ApplyStyle(CellStyle style, int firstRow, int lastRow)
        {
            NumberOfBoldHeaderRows = Math.Max(NumberOfBoldHeaderRows, lastRow - firstRow + 1);
        }

        public void AddVerticalBorders(double width, params int[] columns)
        {
        }

        public void SetColumnWidth(int percent) => WidthPercent = percent;
    }

    /// <summary>
    /// Table writer that keeps the written cells as rows and hands the finished table on when it
    /// is disposed.
    /// </summary>
    public abstract class RecordingTableWriter : TableWriter
    {
        private readonly List<ReportTableRow> rows = new List<ReportTableRow> { new ReportTableRow() };
        private readonly Deformatter deformatter;

        protected RecordingTableWriter(Deformatter deformatter, int headerRowCount, params double[] columnWidths)
            : base(headerRowCount, columnWidths)
        {
            this.deformatter = deformatter;
        }

        public IReadOnlyList<ReportTableRow> Rows => rows;

        public override void WriteSpanningCell(int merge, ParagraphAlignment alignment, string text)
        {
            rows.Last().Cells.Add(new ReportTableCell
            {
                Alignment = alignment,
                CellIndex = CurrentCellIndex,
                Merge = merge,
                Value = deformatter == null ? text : deformatter.Format(text),
                IsHeaderCell = IsHeaderRow,
            });
            AdvancePosition(merge);
        }

        protected override void WriteStyledCell(CellStyle style, string text)
        {
            WriteSpanningCell(1, style.HorizontalAlignment, text);
        }

        protected override void BeforeCell()
        {
            if (WrittenColumnCount > 0 && CurrentCellIndex == 0)
            {
                rows.Add(new ReportTableRow());
            }
        }

        /// <summary>The rows without a trailing empty one.</summary>
        protected IEnumerable<ReportTableRow> WrittenRows => rows.Where(r => r.Cells.Count > 0);
    }

    /// <summary>
    /// Table sizing and keeping rows together; the layout settings reach the Word/PDF output.
    /// </summary>
    public static class TableLayout
    {
        public static void SetWidthPercent(TableWriter writer, float percent) => writer.WidthPercent = percent;

        public static void FormatContent(TableWriter writer, float percent) => writer.WidthPercent = percent;

        public static void ApplyLayout(TableWriter writer, float percent) => writer.WidthPercent = percent;

        public static void ApplyCompactLayout(TableWriter writer, float percent) => writer.WidthPercent = percent;

        public static void EndRowKeepTogether(TableWriter writer, float percent) => writer.WidthPercent = percent;

        public static void ApplyStandardLayout(TableWriter writer) => writer.WidthPercent = 100f;

        /// <summary>The header rows repeat on every page.</summary>
        public static void WriteLastRepeating(TableWriter writer) => writer.NumberOfBoldHeaderRows = writer.HeaderRowCount;

        public static void MergeAndFormatTitle(TableWriter writer) => writer.NumberOfBoldHeaderRows = writer.HeaderRowCount;
    }
}

namespace ReportFramework
{
    public enum AutoSizeMode
    {
        FitContentAutomatically,
        FitPageAutomatically,
    }
}

namespace Pagination
{
    public sealed class CellStyle
    {
        public ParagraphAlignment HorizontalAlignment { get; set; }

        public bool Bold { get; set; }
    }

    /// <summary>Base of parts that write numbers into reports.</summary>
    public abstract class NumberFormatter
    {
        /// <summary>
        /// Writes a number in a native format: F10_3 is fixed point with 3 decimals right-aligned in
        /// 10 characters, E10_2 exponent form, G general. With an empty fill the width is not padded.
        /// </summary>
        public static string Format(double value, MeldaZa.CoreAssets.GUI.DesktopControls.NativeNumberFormat format, string fill = " ")
        {
            string[] parts = format.ToString().Substring(1).Split('_');
            int width = parts[0].Length > 0 ? int.Parse(parts[0], CultureInfo.InvariantCulture) : 0;
            string digits = parts.Length > 1 ? parts[1] : (format.ToString()[0] == 'G' ? parts[0] : "");
            if (format.ToString()[0] == 'G' && parts.Length == 1)
            {
                width = 0;
            }

            string text = value.ToString(format.ToString()[0] + digits, CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(fill) ? text : text.PadLeft(width, fill[0]);
        }
    }

    /// <summary>
    /// Relative column widths of a report table.
    /// </summary>
    public sealed class ColumnWidths
    {
        private readonly double[] widths;

        public ColumnWidths(params double[] widths)
        {
            this.widths = widths ?? throw new ArgumentNullException(nameof(widths));
        }

        public double[] ToArray() => (double[])widths.Clone();

        /// <summary>The widths repeated for tables that show several groups side by side.</summary>
        public double[] ToArray(int repeat) => Enumerable.Repeat(widths, Math.Max(1, repeat)).SelectMany(w => w).ToArray();

        public double[] ToAbsolutes() => ToArray();

        public double[] GetWidths() => ToArray();

        public double[] GetRatios() => ToArray();

        public double[] GetRelativeTableWidth() => ToArray();

        /// <summary>Indexes of the columns after the first (label) column of each repeated group.</summary>
        public int[] GetContentColumnIndexes(int repeat)
        {
            return Enumerable.Range(0, Math.Max(1, repeat) * widths.Length).Where(i => i % widths.Length != 0).ToArray();
        }
    }

    /// <summary>
    /// Fonts, colours and cell styles of the reports.
    /// </summary>
    public static class DocumentStyles
    {
        public const string FontName = "Arial";

        public const double DefaultBorderWidth = 0.5;

        public static readonly System.Drawing.Color TextColor = System.Drawing.Color.Black;

        public static readonly CellStyle HeaderStyle = new CellStyle { Bold = true };

        public static readonly CellStyle DefaultStripStyle = new CellStyle();

        public static readonly CellStyle ContentColumns = new CellStyle();

        public static readonly CellStyle GroupSeparatorColumns = new CellStyle();

        public static void ApplyTableStyle(ReportFramework.TableWriter writer) => writer.NumberOfBoldHeaderRows = writer.HeaderRowCount;

        /// <summary>Marks the column of failed designs; it shows only in the Word/PDF output.</summary>
        public static void ApplyFailureStyle(ReportFramework.TableWriter writer, int column, bool hasFailures)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
        }
    }

    /// <summary>
    /// Cell writing helpers shared by the tables.
    /// </summary>
    public static class CellFormatting
    {
        public static void AddCellYesOrNo(ReportFramework.TableWriter writer, bool condition, string yes, string no)
        {
            writer.AddCell(condition ? yes : no);
        }

        public static void AddConditionalCell(ReportFramework.TableWriter writer, bool condition, string whenTrue, string whenFalse)
        {
            writer.AddCell(condition ? whenTrue : whenFalse);
        }

        public static void AddCellIf(ReportFramework.TableWriter writer, bool condition, string text)
        {
            if (condition)
            {
                writer.AddCell(text);
            }
        }

        /// <summary>Adds one cell to an Aspose table row, with its width in percent.</summary>
        public static void AddCell(DocumentBuilder builder, string text, double widthPercent, bool bold, bool wrap, ParagraphAlignment alignment)
        {
            Aspose.Words.Tables.Cell cell = builder.InsertCell();
            cell.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(widthPercent);
            cell.CellFormat.WrapText = wrap;
            builder.ParagraphFormat.Alignment = alignment;
            builder.Font.Bold = bold;
            builder.Write(text ?? string.Empty);
        }

        public static void SetPadding(Aspose.Words.Tables.Cell cell, double padding) => SetPadding(cell, padding, padding, padding, padding);

        public static void SetPadding(Aspose.Words.Tables.Cell cell, double left, double top, double right, double bottom)
        {
            cell.CellFormat.LeftPadding = left;
            cell.CellFormat.TopPadding = top;
            cell.CellFormat.RightPadding = right;
            cell.CellFormat.BottomPadding = bottom;
        }

        public static void SetPaddings(Aspose.Words.Tables.Cell cell, double left, double top, double right, double bottom) => SetPadding(cell, left, top, right, bottom);

        public static void SetBorders(Aspose.Words.Tables.Cell cell, double left, double top, double right, double bottom)
        {
            SetCellFormat(cell, left, top, right, bottom);
        }

        public static void SetCellFormat(Aspose.Words.Tables.Cell cell, double left, double top, double right, double bottom)
        {
            SetBorder(cell.CellFormat.Borders.Left, left);
            SetBorder(cell.CellFormat.Borders.Top, top);
            SetBorder(cell.CellFormat.Borders.Right, right);
            SetBorder(cell.CellFormat.Borders.Bottom, bottom);
        }

        private static void SetBorder(Border border, double width)
        {
            if (width > 0)
            {
                border.LineWidth = width;
                border.LineStyle = LineStyle.Single;
            }
            else
            {
                border.LineStyle = LineStyle.None;
            }
        }
    }
}

namespace ReportFramework
{
    /// <summary>Base of the table writers that count header rows and columns themselves.</summary>
    public abstract class TableWriterBase : TableWriter
    {
        protected TableWriterBase(int headerRowCount, params double[] columnWidths)
            : base(headerRowCount, columnWidths)
        {
        }
    }
}

namespace Formatting
{
    /// <summary>Gives the column widths, in pixels, of a table row type; null when it has none.</summary>
    public interface IColumnMapper
    {
        int[] GetColumnWidths(ReportFramework.GridRowData row);
    }
}
