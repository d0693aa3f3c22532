using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Aspose.Words;
using ClosedXML.Excel;
using ReportFramework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using ReportOutput;
using TextReportInternals;

namespace TextReportInternals
{
    /// <summary>
    /// The sections of a tabular report (CSV, Excel): numbered headings, each with its table and
    /// notes, in document order.
    /// </summary>
    public abstract class ReportDefinitionBase
    {
        private readonly int[] numbers = new int[4];
        private readonly List<ReportHeading> collectedHeaders = new List<ReportHeading>();
        private readonly List<TextReportInternals.GridRenderArgs> sections = new List<TextReportInternals.GridRenderArgs>();

        public BookmarkMap DocumentMap { get; private set; } = new BookmarkMap();

        public IReadOnlyList<ReportHeading> CollectedHeaders => collectedHeaders;

        public IReadOnlyList<TextReportInternals.GridRenderArgs> Sections => sections;

        /// <summary>Collects the sections again from the current options and model.</summary>
        public void Build()
        {
            Array.Clear(numbers, 0, numbers.Length);
            collectedHeaders.Clear();
            sections.Clear();
            DocumentMap = new BookmarkMap();
            BuildReport();
        }

        protected abstract void BuildReport();

        /// <summary>A heading without a table of its own; only included options get one.</summary>
        protected virtual ReportHeading AddSectionHeader(Option option, StyleIdentifier headingLevel, string name)
        {
            if (option == null || !option.IsIncluded())
            {
                return null;
            }
            return CreateHeading(headingLevel, name, option);
        }

        /// <summary>Numbers the heading at its level, for example "2.1.", and records it.</summary>
        protected ReportHeading CreateHeading(StyleIdentifier headingLevel, string name, Option option)
        {
            int level = headingLevel == StyleIdentifier.Heading1 ? 1
                : headingLevel == StyleIdentifier.Heading2 ? 2
                : headingLevel == StyleIdentifier.Heading3 ? 3 : 4;
            numbers[level - 1]++;
            for (int i = level; i < numbers.Length; i++)
            {
                numbers[i] = 0;
            }
            string number = string.Join(".", numbers.Take(level).Select(n => n.ToString(CultureInfo.InvariantCulture))) + ".";
            var heading = new ReportHeading
            {
                Number = number,
                Header = name,
                HeaderPath = number + " " + name,
                Level = level,
                Option = option,
            };
            collectedHeaders.Add(heading);
            DocumentMap.AddEntry(option?.BookmarkName ?? heading.HeaderPath, name, headingLevel, heading.HeaderPath);
            return heading;
        }

        /// <summary>Adds a table under its heading; the notes are read when the section is added.</summary>
        protected void AddTable(ReportHeading header, GridRowData table, Func<IList<string>> notes)
        {
            if (header == null || table == null)
            {
                return;
            }
            if (header.Option != null && !header.Option.IsIncluded())
            {
                return;
            }
            sections.Add(new TextReportInternals.GridRenderArgs(header, table, notes?.Invoke()));
        }
    }

    /// <summary>Makes the heading records of the options view.</summary>
    public sealed class SectionHeaderHandler
    {
        public ReportHeading CreateSectionHeader(StyleIdentifier headingLevel, string name)
        {
            int level = headingLevel == StyleIdentifier.Heading1 ? 1
                : headingLevel == StyleIdentifier.Heading2 ? 2
                : headingLevel == StyleIdentifier.Heading3 ? 3 : 4;
            return new ReportHeading { Header = name, HeaderPath = name, Level = level };
        }
    }
}

namespace TextReportInternals
{
    /// <summary>One section of a tabular report: heading, table and notes.</summary>
    public sealed class GridRenderArgs
    {
        public GridRenderArgs(ReportHeading header, GridRowData table, IEnumerable<string> notes)
        {
            Header = header;
            Table = table;
            Notes = notes;
        }

        public ReportHeading Header { get; }

        public GridRowData Table { get; }

        public IEnumerable<string> Notes { get; }

        /// <summary>A section with notes but no table.</summary>
        public bool IsNoteOnly => Table == null;
    }

    /// <summary>
    /// Base of the tabular report writers: builds the sections of the definition and visits each.
    /// </summary>
    public abstract class ReportVisitorBase
    {
        public ReportDefinitionBase Definition { get; private set; }

        protected void SetDefinition(ReportDefinitionBase definition)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        protected void ThrowIfNoDefinition()
        {
            if (Definition == null)
            {
                throw new InvalidOperationException("The report has no definition.");
            }
        }

        /// <summary>Collects the sections and writes each one.</summary>
        protected void WriteSections()
        {
            ThrowIfNoDefinition();
            Definition.Build();
            foreach (GridRenderArgs section in Definition.Sections)
            {
                WriteSection(section);
            }
            BuildSections();
        }

        protected abstract void WriteSection(GridRenderArgs section);

        protected abstract void WriteTable(string name, GridRowData table);

        /// <summary>Writes what follows the sections, such as a contents sheet.</summary>
        protected virtual void WriteAfterSections()
        {
        }

        /// <summary>Column widths in pixels for a table, or null for the default widths.</summary>
        protected virtual int[] GetColumnWidths(GridRowData row)
        {
            return null;
        }

        /// <summary>Writes a paragraph for every heading without a table.</summary>
        protected virtual void BuildSections()
        {
            foreach (ReportHeading heading in Definition.CollectedHeaders.Where(h => Definition.Sections.All(s => s.Header != h)))
            {
                AddParagraph(heading.HeaderPath, null);
            }
        }

        protected virtual void AddParagraph(string text, GridRowData row)
        {
        }
    }

    /// <summary>Writes lines of a text export.</summary>
    public sealed class ExportSink
    {
        private readonly ITextWriter writer;

        public ExportSink(ITextWriter writer)
        {
            this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        public void Write(string text) => writer.Write(text ?? string.Empty);

        public void WriteLine() => writer.Write(Environment.NewLine);

        public void WriteLine(string line)
        {
            Write(line);
            WriteLine();
        }

        /// <summary>Copies what was written to the stream.</summary>
        public void WriteTo(Stream sink) => writer.WriteTo(sink);
    }

    /// <summary>What a CSV export writes through: the text converter and the output.</summary>
    public sealed class ExportContext
    {
        public ExportContext(Deformatter deformatter, ITextWriter writer)
        {
            Deformatter = deformatter ?? throw new ArgumentNullException(nameof(deformatter));
            Sink = new ExportSink(writer);
        }

        public Deformatter Deformatter { get; }

        public ExportSink Sink { get; }

        /// <summary>Quotes a CSV field that holds a separator, a quote or a line break.</summary>
        public string QuoteCsvField(string text)
        {
            text = text ?? string.Empty;
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}

namespace App.Reporting.Text
{
    /// <summary>Table writer of the CSV export: one line per row, merged cells padded with empty fields.</summary>
    internal sealed class SpanElement : RecordingTableWriter
    {
        private readonly ExportContext context;

        public SpanElement(ExportContext context, int headerRowCount, params double[] columnWidths)
            : base(context.Deformatter, headerRowCount, columnWidths)
        {
            this.context = context;
        }

        protected override void OnClosed()
        {
            foreach (ReportTableRow row in WrittenRows)
            {
                var fields = new List<string>();
                foreach (ReportTableCell cell in row.Cells)
                {
                    fields.Add(context.QuoteCsvField((cell.Value ?? string.Empty).Trim()));
                    for (int i = 1; i < cell.Merge; i++)
                    {
                        fields.Add(string.Empty);
                    }
                }
                context.Sink.WriteLine(string.Join(",", fields));
            }
        }
    }
}

namespace App.Reporting.Excel
{
    /// <summary>Table writer of the Excel report: writes the rows into the last worksheet.</summary>
    internal sealed class StyledElement : RecordingTableWriter
    {
        private readonly WorkbookContext context;

        public StyledElement(WorkbookContext context, int headerRowCount, params double[] columnWidths)
            : base(null, headerRowCount, columnWidths)
        {
            this.context = context;
        }

        public int[] PixelWidths { get; set; }

        protected override void OnClosed()
        {
            IXLWorksheet sheet = context.Workbook.Worksheets.Last();
            int rowNumber = (sheet.LastRowUsed()?.RowNumber() ?? 0) + 1;
            foreach (ReportTableRow row in WrittenRows)
            {
                foreach (ReportTableCell value in row.Cells)
                {
                    IXLCell cell = sheet.Cell(rowNumber, value.CellIndex + 1);
                    if (!string.IsNullOrEmpty(value.Value))
                    {
                        context.Deformatter.AppendText(cell.RichText, value.Value.Trim());
                    }
                    cell.Style.Alignment.Horizontal = value.Alignment == ParagraphAlignment.Right ? XLAlignmentHorizontalValues.Right
                        : value.Alignment == ParagraphAlignment.Center ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left;
                    if (value.IsHeaderCell)
                    {
                        cell.Style.Font.Bold = true;
                    }
                    if (value.Merge > 1)
                    {
                        sheet.Range(rowNumber, value.CellIndex + 1, rowNumber, value.CellIndex + value.Merge).Merge();
                    }
                }
                rowNumber++;
            }
            if (PixelWidths != null)
            {
                for (int i = 0; i < PixelWidths.Length; i++)
                {
                    // About 7 pixels per character of the default font.
                    sheet.Column(i + 1).Width = PixelWidths[i] / 7.0;
                }
            }
        }
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf
{
    /// <summary>Builder of tables drawn as pictures.</summary>
    public abstract class ImageCell : DocumentBuilder2
    {
    }

    /// <summary>Builder of tables inside table cells.</summary>
    public abstract class TableCell : DocumentBuilder2
    {
    }

    /// <summary>Builder of tables whose cells merge with their neighbours.</summary>
    public abstract class MergedCell : DocumentBuilder2
    {
    }

    /// <summary>Table writer that draws the table as a picture.</summary>
    public abstract class ImageElement : TableWriter
    {
        protected ImageElement(int headerRowCount, params double[] columnWidths)
            : base(headerRowCount, columnWidths)
        {
        }

        public ImageTableRenderer Renderer { get; } = new ImageTableRenderer();
    }

    public sealed class ImageTableRenderer
    {
        public double ReferenceTableWidth { get; set; }
    }

    /// <summary>Table writer whose merged cells are padded by a fixed amount.</summary>
    public abstract class MergedElement : TableWriter
    {
        public const int MergedCellPadding = 2;

        protected MergedElement(int headerRowCount, params double[] columnWidths)
            : base(headerRowCount, columnWidths)
        {
        }
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Resources
{
    /// <summary>Texts of the reporter.</summary>
    public static class Localization
    {
        public static string StringAllRightsReserved => "All rights reserved";
        public static string StringContents => "Contents";
        public static string StringInches => "Inches";
        public static string StringLicensedTo0LicenseID1 => "Licensed to: {0}. License ID: {1}";
        public static string StringMillimeters => "Millimeters";
        public static string StringNotEnoughSpaceToPrepareTheDrawing => "Not enough space to prepare the drawing.";
        public static string StringPage => "Page";
        public static string StringPleaseFixValidationErrors => "Please fix the validation errors";
        public static string StringSpResults => "Results";
        public static string StringSpResultsIsRefreshingTheView => "Results is refreshing the view...";
        public static string StringTheValueMustBeGreaterThanZero => "The value must be greater than zero";
    }
}
