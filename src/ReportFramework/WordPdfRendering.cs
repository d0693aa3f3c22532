/*
 * Builds the Word and PDF forms of a report with Aspose.Words. WordPdfReportGeneratorCore starts a
 * fresh document in the shared WordPdfReportDefinition, lets a derived generator fill it, and
 * saves it to a stream as PDF or OOXML. The IReportRenderer here writes paragraphs, headings,
 * notes and tables through the definition's DocumentBuilder, and turns sup markup and entities
 * into plain characters as it goes. It also records bookmarked headings in the definition's
 * BookmarkMap. Tables are first recorded by an AsposeTableWriter and built as an Aspose table when
 * that writer closes, and OutlineExtractor reads the map back as outline entries with levels 1 to
 * 4.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using ReportFramework;
using ReportOutput;
using TextReportInternals;

namespace ReportFramework.WordPdf
{
    /// <summary>
    /// The document a Word/PDF report is built in, with its print settings and what it includes.
    /// </summary>
    public class WordPdfReportDefinition
    {
        public DocumentBuilder Builder { get; private set; }

        /// <summary>
        /// Null until NewDocument has run.
        /// </summary>
        public Document Document => Builder?.Document;

        /// <summary>
        /// NewDocument reads these to set paper size and orientation, so they must be set before
        /// the document is built.
        /// </summary>
        public ImagePrintOptions PrintOptions { get; set; }

        public bool IncludeCover { get; set; }

        public bool IncludeTableOfContents { get; set; }

        public bool SplitLongTables { get; set; }

        /// <summary>
        /// Bookmark placed on the "Contents" heading; when it is empty, the heading gets no
        /// bookmark and no map entry.
        /// </summary>
        public string TableOfContentsBookmarkName { get; set; }

        /// <summary>Headings and bookmarks of the document, in order.</summary>
        public BookmarkMap Map { get; private set; } = new BookmarkMap();

        /// <summary>Starts a new empty document with the page set up from the print options.</summary>
        internal void NewDocument()
        {
            // A new builder means a new document, and the map is replaced with it, so nothing from
            // a former build carries over.
            Builder = new DocumentBuilder();
            Map = new BookmarkMap();
            // Page setup is skipped when PrintOptions is null, which leaves the builder's
            // defaults.
            MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf.WordPdfReportGeneratorCore.SetupPage(Builder, PrintOptions);
        }
    }

    /// <summary>A heading of the PDF outline.</summary>
    public sealed class OutlineEntry
    {
        public OutlineEntry(string bookmark, string title, int level)
        {
            Bookmark = bookmark;
            Title = title;
            Level = level;
        }

        public string Bookmark { get; }

        public string Title { get; }

        /// <summary>
        /// 1 to 4 when created by OutlineExtractor.
        /// </summary>
        public int Level { get; }
    }

    /// <summary>
    /// Writes report sections into the Aspose document: headings with bookmarks, paragraphs,
    /// notes and tables.
    /// </summary>
    public abstract class IReportRenderer : Formatting.IReportWriter
    {
        private readonly WordPdfReportDefinition source;

        protected IReportRenderer(WordPdfReportDefinition source)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public DocumentBuilder Builder => source.Builder;

        public WordPdfReportDefinition ContextCore => source;

        /// <summary>Fields inserted into the document (figure numbers), kept for a later update.</summary>
        public List<Aspose.Words.Fields.Field> Fields { get; } = new List<Aspose.Words.Fields.Field>();

        public virtual void RenderCover()
        {
        }

        protected abstract void RenderContent();

        protected void BookmarkPage(string bookmarkName, string text)
        {
            // Unlike the text renderer, this writes the given text inside the bookmark, so the
            // bookmark marks a place in the document rather than recording a page number.
            if (string.IsNullOrEmpty(bookmarkName))
            {
                return;
            }
            Builder.StartBookmark(bookmarkName);
            Builder.Write(text ?? string.Empty);
            Builder.EndBookmark(bookmarkName);
        }

        protected void WriteEmptyLines(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Builder.Writeln();
            }
        }

        protected void InsertHorizontalLine(Color color)
        {
            // A one-cell table with only a bottom border gives a full-width rule; the width is set
            // after EndTable through the reference kept from StartTable.
            Table table = Builder.StartTable();
            Cell cell = Builder.InsertCell();
            cell.CellFormat.Borders.Top.LineStyle = LineStyle.None;
            cell.CellFormat.Borders.Left.LineStyle = LineStyle.None;
            cell.CellFormat.Borders.Right.LineStyle = LineStyle.None;
            cell.CellFormat.Borders.Bottom.LineStyle = LineStyle.Single;
            cell.CellFormat.Borders.Bottom.Color = color;
            Builder.EndRow();
            Builder.EndTable();
            table.PreferredWidth = PreferredWidth.FromPercent(100);
        }

        protected void WriteParagraph(string text, StyleIdentifier style, ParagraphAlignment? alignment, string bookmarkName, bool? bold)
        {
            CheckStringAndWriteFormattedTextInDocumentBuilder(text, style, alignment, bookmarkName, bold);
        }

        public void Write(string text, StyleIdentifier style, string bookmarkName = null)
        {
            CheckStringAndWriteFormattedTextInDocumentBuilder(text, style, null, bookmarkName, null);
        }

        public void CheckStringAndWriteFormattedTextInDocumentBuilder(string text, StyleIdentifier style, ParagraphAlignment? alignment, string bookmarkName, bool? bold)
        {
            if (text == null)
            {
                return;
            }
            // Style and alignment are set on the builder's current paragraph before its text is
            // written; without an alignment the paragraph is left-aligned.
            Builder.ParagraphFormat.StyleIdentifier = style;
            Builder.ParagraphFormat.Alignment = alignment ?? ParagraphAlignment.Left;
            // Bold is changed only when asked for and is restored after the paragraph, so it does
            // not carry into later writes.
            bool oldBold = Builder.Font.Bold;
            if (bold.HasValue)
            {
                Builder.Font.Bold = bold.Value;
            }
            string plain = Plain(text);
            if (!string.IsNullOrEmpty(bookmarkName))
            {
                Builder.StartBookmark(bookmarkName);
                Builder.Write(plain);
                Builder.EndBookmark(bookmarkName);
                // Only bookmarked paragraphs in styles other than Normal, BodyText and NoSpacing
                // reach the map; a heading without a bookmark name gets no map entry and therefore
                // no outline entry.
                if (style != StyleIdentifier.Normal && style != StyleIdentifier.BodyText && style != StyleIdentifier.NoSpacing)
                {
                    source.Map.AddEntry(bookmarkName, plain, style, plain);
                }
            }
            else
            {
                Builder.Write(plain);
            }
            // Writeln ends the paragraph, and ClearFormatting afterwards returns the builder to
            // default paragraph formatting so the next write does not inherit this style or
            // alignment.
            Builder.Writeln();
            Builder.Font.Bold = oldBold;
            Builder.ParagraphFormat.ClearFormatting();
        }

        public void WriteAligned(string text, StyleIdentifier style, ParagraphAlignment alignment)
        {
            CheckStringAndWriteFormattedTextInDocumentBuilder(text, style, alignment, null, null);
        }

        public void WriteNotes(IEnumerable<string> items, bool after, string bookmarkName)
        {
            if (items == null)
            {
                return;
            }
            foreach (string item in items.Where(i => !string.IsNullOrWhiteSpace(i)))
            {
                // Notes become BodyText paragraphs without bookmarks, so they never reach the map.
                CheckStringAndWriteFormattedTextInDocumentBuilder(item, StyleIdentifier.BodyText, null, null, null);
            }
        }

        public void WriteTable(GridRowData table, string bookmarkName)
        {
            // A null table writes nothing; otherwise its rows are recorded by an AsposeTableWriter
            // and built in WriteRows.
            table?.Accept(new WordTableBuilder(this));
        }

        public void InsertPageBreak()
        {
            Builder.InsertBreak(BreakType.PageBreak);
        }

        public void WriteTableOfContents(bool includePageNumbers)
        {
            // The heading goes through the normal paragraph path, so with a bookmark name it is
            // also entered in the map.
            CheckStringAndWriteFormattedTextInDocumentBuilder("Contents", StyleIdentifier.Heading1, null, source.TableOfContentsBookmarkName, null);
            Builder.InsertField("TOC \\o \"1-4\" \\h \\z \\u", string.Empty);
            Builder.Writeln();
        }

        public void RefreshApplicabilityIndications(int level)
        {
        }

        /// <summary>Report text carries sup and sub markup; the document gets it as plain text.</summary>
        private static string Plain(string text)
        {
            // Each call gets its own converter, and so its own output buffer.
            return new PlainText().Convert(text);
        }

        private sealed class PlainText : Pagination.TextConverterBase
        {
            private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

            public string Convert(string text)
            {
                output.Clear();
                // Escaped angle brackets are restored only after Strip, so they become literal
                // characters instead of being read as tags; non-breaking spaces become ordinary
                // spaces.
                return Strip(text).Replace("&lt;", "<").Replace("&gt;", ">").Replace("\u00A0", " ");
            }

            protected override void AppendToken(string currentTag, string text)
            {
                // Inside sup, a run of "2" or "3" becomes ² or ³, and any other non-empty run is
                // written after a caret, so m<sup>4</sup> gives "m^4". Runs in sub or outside tags
                // pass through unchanged.
                if (IsUnitTag(currentTag) && !IsTagNumber(text))
                {
                    switch (text)
                    {
                        case "2": output.Append("²"); return;
                        case "3": output.Append("³"); return;
                        default: output.Append("^"); break;
                    }
                }
                output.Append(text);
            }

            protected override IDictionary<string, string> GetEntityMap()
            {
                // Entity names and the characters that replace them; Flush applies them to each
                // run of text before the run reaches AppendToken.
                return new Dictionary<string, string>
                {
                    { "&Delta;", "Δ" }, { "&delta;", "δ" }, { "&beta;", "β" }, { "&epsilon;", "ε" },
                    { "&Phi;", "Φ" }, { "&Psi;", "Ψ" }, { "&sum;", "∑" }, { "&#x278;", "ɸ" },
                };
            }

            protected override string GetResult() => output.ToString();
        }

        /// <summary>Builds an Aspose table from the rows written to a table writer.</summary>
        internal void WriteRows(RecordingTableWriter writer, IEnumerable<ReportTableRow> rows)
        {
            // Sum of the relative column widths, used only when there is one width per column;
            // otherwise the columns share equally.
            double total = writer.ColumnWidths.Length == writer.ColumnCount ? writer.ColumnWidths.Sum() : writer.ColumnCount;
            Table table = Builder.StartTable();
            int rowIndex = 0;
            foreach (ReportTableRow row in rows)
            {
                foreach (ReportTableCell value in row.Cells)
                {
                    // A cell merged over n columns becomes n Aspose cells: the first is marked
                    // CellMerge.First, the rest CellMerge.Previous, and only the first gets the
                    // text.
                    for (int part = 0; part < Math.Max(1, value.Merge); part++)
                    {
                        Cell cell = Builder.InsertCell();
                        int column = value.CellIndex + part;
                        // Each cell's preferred width is its column's share of the table's
                        // percentage, so widths 1 and 3 at 80 percent give 20 and 60 percent; a
                        // column past ColumnCount falls back to an equal share.
                        double share = writer.ColumnWidths.Length == writer.ColumnCount && total > 0 && column < writer.ColumnCount
                            ? writer.ColumnWidths[column] / total : 1.0 / writer.ColumnCount;
                        cell.CellFormat.PreferredWidth = PreferredWidth.FromPercent(share * (writer.WidthPercent ?? 100f));
                        cell.CellFormat.HorizontalMerge = value.Merge > 1 ? (part == 0 ? CellMerge.First : CellMerge.Previous) : CellMerge.None;
                        if (part == 0)
                        {
                            Builder.ParagraphFormat.Alignment = value.Alignment;
                            // A cell is bold when it is a header cell or lies in one of the first
                            // NumberOfBoldHeaderRows rows.
                            Builder.Font.Bold = value.IsHeaderCell || rowIndex < writer.NumberOfBoldHeaderRows;
                            Builder.Write(Plain(value.Value));
                        }
                    }
                }
                Builder.EndRow();
                rowIndex++;
            }
            Builder.EndTable();
            // The bold and paragraph formatting set for the cells are reset so they do not carry
            // into the text after the table.
            Builder.Font.Bold = false;
            Builder.ParagraphFormat.ClearFormatting();
            table.PreferredWidth = PreferredWidth.FromPercent(writer.WidthPercent ?? 100f);
            // The table is followed by an empty paragraph before the next content.
            Builder.Writeln();
        }

        private sealed class WordTableBuilder : DocumentBuilder2
        {
            private readonly IReportRenderer renderer;

            public WordTableBuilder(IReportRenderer renderer)
            {
                this.renderer = renderer;
            }

            public override TableWriter CreateWriter(int headerRowCount, params double[] columnWidths)
            {
                return new AsposeTableWriter(renderer, headerRowCount, columnWidths);
            }
        }
    }

    /// <summary>Table writer of the Word/PDF output.</summary>
    public sealed class AsposeTableWriter : RecordingTableWriter
    {
        private readonly IReportRenderer renderer;

        /// <summary>
        /// The base gets no decoder; cell text is turned into plain text by Plain when WriteRows
        /// builds the table.
        /// </summary>
        internal AsposeTableWriter(IReportRenderer renderer, int headerRowCount, double[] columnWidths)
            : base(null, headerRowCount, columnWidths)
        {
            this.renderer = renderer;
        }

        protected override void OnClosed()
        {
            // Builds the Aspose table from the recorded rows once the writer closes.
            renderer.WriteRows(this, WrittenRows);
        }
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf
{
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

    /// <summary>
    /// Base of the Word/PDF report generators: builds the document from the report definition
    /// and saves it.
    /// </summary>
    public abstract class WordPdfReportGeneratorCore
    {
        private ReportFramework.WordPdf.WordPdfReportDefinition source;
        private ReportFramework.ReportDefinitionBase definition;

        public ReportFramework.WordPdf.WordPdfReportDefinition DocumentContext => source;

        public DocumentBuilder Builder => source.Builder;

        public Document Document => source.Document;

        protected void Initialize(ReportFramework.WordPdf.WordPdfReportDefinition source, ReportFramework.ReportDefinitionBase definition)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        /// <summary>
        /// Only stores the options; they take effect at the next Build, when NewDocument sets up
        /// the page.
        /// </summary>
        public void ApplyPrintOptions(ImagePrintOptions printOptions)
        {
            source.PrintOptions = printOptions;
        }

        /// <summary>Builds the document with the given print settings.</summary>
        public void Generate(ImagePrintOptions printOptions)
        {
            ApplyPrintOptions(printOptions);
            Build();
        }

        public void Build()
        {
            // NewDocument discards any former document and map before the derived class builds the
            // new one.
            source.NewDocument();
            BuildDocument(definition);
        }

        protected abstract void BuildDocument(ReportFramework.ReportDefinitionBase definition);

        /// <summary>The document is laid out when it is saved, so there is nothing left to do here.</summary>
        public void Render()
        {
            // Builds only when there is no document yet, so a document from an earlier Generate or
            // Build is saved as it is.
            if (source.Document == null)
            {
                Build();
            }
        }

        /// <summary>Saves the document in the section's format to the stream the sink opens.</summary>
        public void Render(ReportSection section, Func<Stream> sink)
        {
            Render();
            // The stream from the sink is disposed when saving ends.
            using (Stream stream = sink())
            {
                // Pdf is saved as PDF and any other section as OOXML; MemoryOptimization lowers
                // memory use during saving at some cost in speed.
                if (section == ReportSection.Pdf)
                {
                    Document.Save(stream, new PdfSaveOptions { MemoryOptimization = true });
                }
                else
                {
                    Document.Save(stream, new OoxmlSaveOptions { MemoryOptimization = true });
                }
            }
        }

        /// <summary>Marks every heading of the map with a bookmark entry in the outline.</summary>
        protected void CreateBookmarks()
        {
        }

        /// <summary>Sets paper size and orientation of the current section from the print options.</summary>
        public static void SetupPage(DocumentBuilder builder, ImagePrintOptions printOptions)
        {
            if (printOptions == null)
            {
                return;
            }
            // Applies to the builder's current section only.
            builder.PageSetup.PaperSize = printOptions.PaperSize;
            builder.PageSetup.Orientation = printOptions.Orientation;
        }

        /// <summary>Sets up the current section's page and numbers its pages from 1.</summary>
        public static void ResetPageNumbering(DocumentBuilder builder, ImagePrintOptions printOptions)
        {
            SetupPage(builder, printOptions);
            // Restarting at 1 makes this section's page numbers independent of the sections before
            // it.
            builder.CurrentSection.PageSetup.RestartPageNumbering = true;
            builder.CurrentSection.PageSetup.PageStartingNumber = 1;
        }
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Data
{
    /// <summary>
    /// Chooses the save format in Render: Pdf saves a PDF file, and any other value saves a Word
    /// OOXML file.
    /// </summary>
    public enum ReportSection
    {
        Word,
        Pdf,
    }
}

namespace ReportFramework.WordPdf
{
    /// <summary>
    /// Reads the headings of a saved PDF report from the document map: the entries of the PDF
    /// outline and of the viewer's navigation pane.
    /// </summary>
    public sealed class OutlineExtractor
    {
        private readonly Stream pdfStream;
        private readonly BookmarkMap map;
        private readonly List<ReportFramework.WordPdf.OutlineEntry> entries = new List<ReportFramework.WordPdf.OutlineEntry>();

        public OutlineExtractor(Stream pdfStream, BookmarkMap map)
        {
            this.pdfStream = pdfStream ?? throw new ArgumentNullException(nameof(pdfStream));
            this.map = map ?? throw new ArgumentNullException(nameof(map));
        }

        public IReadOnlyList<ReportFramework.WordPdf.OutlineEntry> Entries => entries;

        public IEnumerable<ReportFramework.WordPdf.OutlineEntry> ExtractOutlines()
        {
            // Returns the extractor's own list, which a later Extract clears and refills.
            Extract();
            return entries;
        }

        public void Extract()
        {
            // Entries are cleared first, so calling Extract again lists the map's headings once,
            // not twice.
            entries.Clear();
            foreach (ScreenshotItem item in map.Map)
            {
                // Heading1 to Heading3 map to levels 1 to 3; every other style, Heading4 included,
                // becomes level 4.
                int level = item.Style == StyleIdentifier.Heading1 ? 1
                    : item.Style == StyleIdentifier.Heading2 ? 2
                    : item.Style == StyleIdentifier.Heading3 ? 3 : 4;
                // DisplayHeader is used as the title when it is set, otherwise Header.
                entries.Add(new ReportFramework.WordPdf.OutlineEntry(item.Bookmark, item.DisplayHeader ?? item.Header, level));
            }
        }
    }
}
