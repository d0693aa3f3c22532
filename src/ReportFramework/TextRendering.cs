/*
 * Produces the plain-text form of a paged report. IReportRenderer runs the pages of the report
 * definition, which write through a TextContentRenderer into a TextPaginator. The paginator cuts
 * the output into fixed-width lines and pages, and opens each later page with a form feed and a
 * header. The renderers of one report share a TextContentPagedReportDocumentContext that holds the
 * paginator, the heading counters and the maps from headings to pages. The table of contents can
 * only print pages found in an earlier rendering, so Render repeats the whole rendering and
 * carries the former headings and pages into each pass until the heading pages stop moving or the
 * pass limit is reached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words;
using ReportFramework;
using ReportOutput;
using TextReportInternals;

namespace TextReportInternals
{
    /// <summary>
    /// Lays text out in fixed-width lines on pages of a fixed number of lines. Every page starts
    /// with a form feed and the page header.
    /// </summary>
    public class TextPaginator
    {
        /// <summary>
        /// Starting value of LineWidth, which sets where long lines are split, how wide the header
        /// rule is and how far aligned text is padded.
        /// </summary>
        public const int DefaultLineWidth = 93;

        /// <summary>
        /// Lines per page, header lines included; the constructor raises anything below 10 to 10,
        /// so a zero or negative count still gives 10-line pages.
        /// </summary>
        private readonly int linesInPage;
        private ITextWriter writer;
        /// <summary>
        /// Lines already used on the current page, including the two lines that WritePageHeader
        /// adds.
        /// </summary>
        private int lineOnPage;
        /// <summary>
        /// Pages started so far; it stays 0 until the first line is written, so NumberOfPages is 0
        /// for empty output.
        /// </summary>
        private int pageNumber;
        /// <summary>
        /// False before the first line and after NewPage; the next WriteLine then opens a fresh
        /// page instead of continuing the current one.
        /// </summary>
        private bool pageStarted;

        public TextPaginator(int linesInPage, ITextWriter writer)
        {
            this.linesInPage = Math.Max(10, linesInPage);
            this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        public int LineWidth { get; set; } = DefaultLineWidth;

        public bool AddHeaderToFirstPage { get; set; } = true;

        public bool AutoSplitLongLines { get; set; } = true;

        public bool WriteXmlTestTags { get; set; }

        public int NumberOfPages => pageNumber;

        /// <summary>
        /// Reports page 1 even before any page has been started.
        /// </summary>
        public int CurrentPageNumber => Math.Max(1, pageNumber);

        /// <summary>
        /// Before a page is started a whole page is reported free, although the header of the
        /// coming page may take two of those lines.
        /// </summary>
        public int RemainingLines => pageStarted ? linesInPage - lineOnPage : linesInPage;

        /// <summary>Empties the output and starts again at page 1.</summary>
        public void Reset()
        {
            writer.Clear();
            lineOnPage = 0;
            pageNumber = 0;
            pageStarted = false;
            // A caller that turned off the first-page header must turn it off again after every
            // Reset.
            AddHeaderToFirstPage = true;
        }

        /// <summary>Writes text, line by line; long lines are split at the line width.</summary>
        public void WriteText(string text, bool keepOnPage)
        {
            // Line endings are normalised to \n before splitting, so \r\n and \n both end a line;
            // empty or null text gives one empty line, which is how callers write a blank line.
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            // A trailing \r\n would leave an empty last element; it is dropped, so "a\r\nb\r\n"
            // writes two lines, not three.
            if (text != null && text.EndsWith("\r\n", StringComparison.Ordinal))
            {
                lines = lines.Take(lines.Length - 1).ToArray();
            }
            // Lines are only kept together on a started page and in blocks no longer than a page.
            // A 5-line block with 3 lines left moves to a new page, while a block longer than a
            // page is written where it is. The count is taken before long lines are split.
            if (keepOnPage && pageStarted && lines.Length <= linesInPage && lines.Length > RemainingLines)
            {
                NewPage();
            }
            foreach (string line in lines)
            {
                // Long lines are cut every LineWidth characters: a 200-character line at width 93
                // becomes lines of 93, 93 and 14 characters.
                if (AutoSplitLongLines && line.Length > LineWidth)
                {
                    for (int start = 0; start < line.Length; start += LineWidth)
                    {
                        WriteLine(line.Substring(start, Math.Min(LineWidth, line.Length - start)));
                    }
                }
                else
                {
                    WriteLine(line);
                }
            }
        }

        public void NewPage()
        {
            // Only marks the page as finished; the form feed and the header come with the next
            // line, so repeated calls with no text in between give no empty pages.
            pageStarted = false;
        }

        private void WriteLine(string line)
        {
            // A page also starts when the current one is full, so lines past linesInPage flow onto
            // the next page without the caller asking.
            if (!pageStarted || lineOnPage >= linesInPage)
            {
                StartPage();
            }
            // Trailing spaces are trimmed, so the padding that Align adds to left or centred text
            // does not reach the output.
            writer.Write(line.TrimEnd());
            writer.Write(Environment.NewLine);
            lineOnPage++;
        }

        private void StartPage()
        {
            pageNumber++;
            pageStarted = true;
            // The line count is reset before the header, so the header's own lines count against
            // the new page.
            lineOnPage = 0;
            if (pageNumber > 1)
            {
                // The form feed goes before every page except the first, so the output does not
                // begin with an empty page.
                writer.Write('\f');
            }
            // Pages after the first always get the header; the first page gets it only when
            // AddHeaderToFirstPage is set.
            if (pageNumber > 1 || AddHeaderToFirstPage)
            {
                if (WriteXmlTestTags)
                {
                    writer.Write("<Comment><![CDATA[" + Environment.NewLine);
                }
                WritePageHeader(pageNumber);
                if (WriteXmlTestTags)
                {
                    writer.Write("]]></Comment>" + Environment.NewLine);
                }
            }
        }

        /// <summary>Writes the page header; this base writes the rule under the header lines.</summary>
        protected virtual void WritePageHeader(int pageNumber)
        {
            // Writes two lines, a rule of '=' as wide as LineWidth and a blank line, and counts
            // both in lineOnPage so they reduce the room left on the page.
            writer.Write(new string('=', LineWidth) + Environment.NewLine);
            writer.Write(Environment.NewLine);
            lineOnPage += 2;
        }

        public void SaveTo(Stream stream)
        {
            writer.WriteTo(stream);
        }
    }

    /// <summary>
    /// What the text renderers of one report share: the paginator, the text decoder and the map
    /// of headings with the pages they are on.
    /// </summary>
    public class TextContentPagedReportDocumentContext
    {
        public TextContentPagedReportDocumentContext(TextPaginator paginator, Deformatter decoder, bool includeTestTags, string programNameAndVersion)
        {
            Paginator = paginator ?? throw new ArgumentNullException(nameof(paginator));
            Decoder = decoder ?? throw new ArgumentNullException(nameof(decoder));
            IncludeTestTags = includeTestTags;
            ProgramNameAndVersion = programNameAndVersion;
        }

        public TextPaginator Paginator { get; }

        public Deformatter Decoder { get; }

        public bool IncludeTestTags { get; }

        public string ProgramNameAndVersion { get; }

        /// <summary>
        /// Clear replaces this map rather than emptying it, so a reference taken in an earlier pass
        /// keeps that pass's entries.
        /// </summary>
        public BookmarkMap DocumentMap { get; private set; } = new BookmarkMap();

        /// <summary>Headings with their numbers and pages, in order, from the last rendering.</summary>
        public List<ReportHeading> Headings { get; } = new List<ReportHeading>();

        /// <summary>
        /// Page of each bookmark, keyed by bookmark name with ordinal comparison; a later write of
        /// the same name overwrites the earlier page.
        /// </summary>
        public Dictionary<string, int> BookmarkPages { get; } = new Dictionary<string, int>(StringComparer.Ordinal);

        /// <summary>Pages of the headings, by their numbered title.</summary>
        public Dictionary<string, int> HeadingPages { get; } = new Dictionary<string, int>(StringComparer.Ordinal);

        /// <summary>Current number of each heading level, 1 to 4.</summary>
        public int[] HeadingNumbers { get; } = new int[4];

        public ImagePrintOptions PrintOptions { get; set; }

        /// <summary>Headings of the former rendering, for the table of contents.</summary>
        public List<ReportHeading> PreviousHeadings { get; set; } = new List<ReportHeading>();

        /// <summary>
        /// Heading pages of the former pass, keyed by numbered title like HeadingPages; Clear
        /// leaves this and PreviousHeadings untouched, which is what carries them into the next
        /// pass.
        /// </summary>
        public Dictionary<string, int> PreviousPages { get; set; } = new Dictionary<string, int>();

        internal void Clear()
        {
            DocumentMap = new BookmarkMap();
            Headings.Clear();
            BookmarkPages.Clear();
            HeadingPages.Clear();
            // Zeroing the counters makes the next pass number its headings from 1 again, so the
            // titles, and with them the keys of HeadingPages, match between passes.
            Array.Clear(HeadingNumbers, 0, HeadingNumbers.Length);
        }
    }

    /// <summary>
    /// Base of the text report generators: renders the report definition through the paginator,
    /// twice when a table of contents needs the page numbers of the headings.
    /// </summary>
    public abstract class IReportRenderer
    {
        public const int DefaultNumberOfLines = 66;

        /// <summary>
        /// The lines a page of the text report holds for the print options, and the page size in
        /// points (default lines and a Letter page without options).
        /// </summary>
        public static void CalculateCollectionMetrics(ImagePrintOptions printOptions, out int rowsPerPage, out double pageWidth, out double pageHeight)
        {
            // Letter size in points (8.5 by 11 inches at 72 points an inch), replaced when A4 is
            // chosen.
            pageWidth = 612;
            pageHeight = 792;
            rowsPerPage = DefaultNumberOfLines;
            if (printOptions == null)
            {
                return;
            }
            if (printOptions.PaperSize == PaperSize.A4)
            {
                pageWidth = 595.3;
                pageHeight = 841.9;
            }
            // Landscape swaps width and height, so the line count follows the short side of the
            // page.
            if (printOptions.Orientation == Orientation.Landscape)
            {
                double width = pageWidth;
                pageWidth = pageHeight;
                pageHeight = width;
            }
            var margins = printOptions.Margins;
            // A missing margin counts as 0.
            double usableHeight = pageHeight - (margins?.Top ?? 0) - (margins?.Bottom ?? 0);
            // Lines are spaced at 1.2 times the content font size, or 8.5 when no font is set,
            // which gives 10.2 points a line.
            double lineHeight = (printOptions.FontInfo?.ContentFontSize ?? 8.5) * 1.2;
            // Only whole lines count, with at least 1. For example, Letter portrait with 36-point
            // top and bottom margins leaves 720 points, and 720 / 10.2 = 70.6 gives 70 lines; with
            // options but no margins, 792 / 10.2 gives 77.
            rowsPerPage = Math.Max(1, (int)(usableHeight / lineHeight));
        }

        /// <summary>The lines a page holds for the print options, and the left and right margins.</summary>
        public static void FromPrintOptions(ImagePrintOptions printOptions, out int linesPerPage, out double leftMargin, out double rightMargin)
        {
            // Only the line count is taken; the page size outputs are discarded.
            CalculateCollectionMetrics(printOptions, out linesPerPage, out _, out _);
            leftMargin = printOptions?.Margins?.Left ?? 0;
            rightMargin = printOptions?.Margins?.Right ?? 0;
        }

        private ReportFramework.ReportDefinitionBase definition;

        protected IReportRenderer(bool includeTestTags)
        {
            IncludeTestTags = includeTestTags;
        }

        public bool IncludeTestTags { get; }

        public TextContentPagedReportDocumentContext DocumentContext { get; private set; }

        public BookmarkMap DocumentMap => DocumentContext.DocumentMap;

        public int NumberOfPages => DocumentContext.Paginator.NumberOfPages;

        protected void Initialize(TextContentPagedReportDocumentContext context, ReportFramework.ReportDefinitionBase definition)
        {
            DocumentContext = context ?? throw new ArgumentNullException(nameof(context));
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        public void ApplyPrintOptions(ImagePrintOptions printOptions)
        {
            DocumentContext.PrintOptions = printOptions;
        }

        public void Render(ImagePrintOptions printOptions)
        {
            ApplyPrintOptions(printOptions);
            // The first rendering fills Headings and HeadingPages; its table of contents uses
            // whatever PreviousHeadings held before, which is empty for a new context.
            RenderPages();
            // The contents are written again with the pages found by the former pass, until the
            // pages no longer move (the contents themselves take room).
            for (int pass = 0; pass < 3; pass++)
            {
                // Copies are taken because Clear below empties the shared Headings and
                // HeadingPages these values come from.
                List<ReportHeading> headings = DocumentContext.Headings.ToList();
                Dictionary<string, int> pages = DocumentContext.HeadingPages.ToDictionary(p => p.Key, p => p.Value);
                // Pass 0 is never checked, so at least two renderings happen. Later passes stop
                // once every heading sits on the same page as in the pass before. The order is:
                // render 1, render 2 with the pages of render 1, compare 2 with 1, and so on, up
                // to four renderings, with the last one kept unchecked.
                bool settled = pass > 0 && pages.Count == DocumentContext.PreviousPages.Count
                    && pages.All(p => DocumentContext.PreviousPages.TryGetValue(p.Key, out int page) && page == p.Value);
                if (settled)
                {
                    return;
                }
                // Reset empties the written text and the page count, and Clear empties the heading
                // state, before the saved snapshot becomes the former pass.
                DocumentContext.Paginator.Reset();
                DocumentContext.Clear();
                DocumentContext.PreviousHeadings = headings;
                DocumentContext.PreviousPages = pages;
                RenderPages();
            }
        }

        private void RenderPages()
        {
            foreach (ReportFramework.ReportPage page in definition.Pages)
            {
                page.RenderPages();
            }
        }

        public void Generate(Func<Stream> sink)
        {
            // The sink's stream is disposed once the derived class has written to it.
            using (Stream stream = sink())
            {
                WriteTo(stream);
            }
        }

        protected abstract void WriteTo(Stream outputStream);
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text
{
    /// <summary>
    /// Writes report sections as fixed-width text: numbered headings, paragraphs, notes and
    /// tables laid out in columns.
    /// </summary>
    public abstract class TextContentRenderer : Formatting.IReportWriter
    {
        private readonly TextContentPagedReportDocumentContext context;

        protected TextContentRenderer(TextContentPagedReportDocumentContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        private TextPaginator Paginator => context.Paginator;

        public virtual void RenderCover()
        {
        }

        /// <summary>Lets a derived renderer change the cover text before it is written.</summary>
        protected virtual string FixLogoAndRightsOverridden(string text)
        {
            return text;
        }

        /// <summary>Records that the bookmark is on the current page.</summary>
        protected void BookmarkPage(string bookmarkName, string text)
        {
            if (!string.IsNullOrEmpty(bookmarkName))
            {
                // The page recorded is the paginator's current page at the time of the call.
                context.BookmarkPages[bookmarkName] = Paginator.CurrentPageNumber;
            }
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
            // The shared decoder turns markup into plain text before anything is measured or
            // written.
            string plain = context.Decoder.Format(text);
            int level = HeadingLevel(style);
            if (level > 0)
            {
                // The counter of this level goes up and every deeper counter goes back to 0. With
                // counters 1,1,0,0, a Heading2 gives 1,2,0,0 and the number "1.2.".
                int[] headingNumbers = context.HeadingNumbers;
                headingNumbers[level - 1]++;
                for (int i = level; i < headingNumbers.Length; i++)
                {
                    headingNumbers[i] = 0;
                }
                string number = string.Join(".", headingNumbers.Take(level).Select(n => n.ToString(CultureInfo.InvariantCulture))) + ".";
                // The numbered title, such as "1.2. Results", is also the key in HeadingPages and
                // in the table of contents lookup.
                string title = number + " " + plain;
                // A blank line goes before each heading.
                Paginator.WriteText(string.Empty, false);
                // Title and underline are written as one kept-together block so they land on the
                // same page. The underline is '=' for level 1 and '-' below it, as long as the
                // title but no wider than the line.
                Paginator.WriteText(title + Environment.NewLine + new string(level == 1 ? '=' : '-', Math.Min(title.Length, Paginator.LineWidth)), true);
                context.Headings.Add(new ReportHeading { Number = number, Header = plain, HeaderPath = title, Level = level });
                // Without a bookmark name, the numbered title is used as the key of the map entry
                // and of the bookmark page.
                context.DocumentMap.AddEntry(bookmarkName ?? title, plain, style, title);
                BookmarkPage(bookmarkName ?? title, plain);
                // Read after writing, so the page is the one the heading ended up on after any
                // keep-together page break.
                context.HeadingPages[title] = Paginator.CurrentPageNumber;
                return;
            }
            BookmarkPage(bookmarkName, plain);
            // Other styles get no numbering; bold has no effect in text output, and the alignment
            // pads the text to the line width.
            Paginator.WriteText(Align(plain, alignment ?? ParagraphAlignment.Left, Paginator.LineWidth), false);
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
            // Blank and whitespace-only notes are skipped; every other note is written as its own
            // block.
            foreach (string item in items.Where(i => !string.IsNullOrWhiteSpace(i)))
            {
                Paginator.WriteText(context.Decoder.Format(item), false);
            }
        }

        public void WriteTable(GridRowData table, string bookmarkName)
        {
            if (table == null)
            {
                return;
            }
            // The table visits a TextTableBuilder, whose writer records the rows and hands them to
            // WriteRows when it closes.
            table.Accept(new TextTableBuilder(this));
        }

        public void InsertPageBreak()
        {
            Paginator.NewPage();
        }

        /// <summary>Lists the headings of the former rendering with their pages.</summary>
        public void WriteTableOfContents(bool includePageNumbers)
        {
            // Lists PreviousHeadings rather than Headings because pages are only known after a
            // full pass; on the first rendering of a new context the list is empty.
            Paginator.WriteText("Contents", false);
            Paginator.WriteText(new string('=', 8), false);
            foreach (ReportHeading heading in context.PreviousHeadings)
            {
                // Two spaces of indent for each level below the first.
                string indent = new string(' ', 2 * (heading.Level - 1));
                string line = indent + heading.Number + " " + heading.Header;
                int page;
                if (context.PreviousPages.TryGetValue(heading.HeaderPath, out page))
                {
                    string pageText = page.ToString(CultureInfo.InvariantCulture);
                    // The page number is right-aligned at the line width with at least one space
                    // before it. At width 93, "  1.2. Results" is padded to 92 characters and
                    // followed by "5". A longer line gets one space and may then be split by the
                    // paginator.
                    line = line.PadRight(Math.Max(line.Length + 1, Paginator.LineWidth - pageText.Length)) + pageText;
                }
                Paginator.WriteText(line, false);
            }
        }

        public void RefreshApplicabilityIndications(int level)
        {
        }

        private static int HeadingLevel(StyleIdentifier style)
        {
            switch (style)
            {
                case StyleIdentifier.Heading1: return 1;
                case StyleIdentifier.Heading2: return 2;
                case StyleIdentifier.Heading3: return 3;
                case StyleIdentifier.Heading4: return 4;
                default: return 0;
            }
        }

        internal static string Align(string text, ParagraphAlignment alignment, int width)
        {
            text = text ?? string.Empty;
            // Text as wide as the field or wider is returned whole and never cut.
            if (text.Length >= width)
            {
                return text;
            }
            switch (alignment)
            {
                case ParagraphAlignment.Right:
                    return text.PadLeft(width);
                case ParagraphAlignment.Center:
                    // Centring puts half the spare room on the left, rounded down: "abc" at width
                    // 10 gets 3 spaces before it and 4 after.
                    return text.PadLeft((width + text.Length) / 2).PadRight(width);
                default:
                    return text.PadRight(width);
            }
        }

        /// <summary>Lays a finished table out in columns, with rules around its header rows.</summary>
        internal void WriteRows(RecordingTableWriter table, IEnumerable<ReportTableRow> rows)
        {
            int width = Paginator.LineWidth;
            // A table narrower than 100 percent gets that share of the line, rounded down, so 50
            // percent of 93 is 46; any other value, or none, uses the full line.
            if (table.WidthPercent.HasValue && table.WidthPercent.Value > 0 && table.WidthPercent.Value < 100)
            {
                width = (int)(width * table.WidthPercent.Value / 100f);
            }
            // Each column is at least as wide as its longest single-column value plus the space
            // before it, so no value is cut.
            var needed = new int[table.ColumnCount];
            // Merged cells are left out because their text spreads over several columns.
            foreach (ReportTableCell cell in rows.SelectMany(r => r.Cells).Where(c => c.Merge <= 1 && c.CellIndex < needed.Length))
            {
                needed[cell.CellIndex] = Math.Max(needed[cell.CellIndex], (cell.Value ?? string.Empty).Length + 1);
            }
            int[] columns = ColumnSizes(table.ColumnWidths, table.ColumnCount, width, needed);
            // The rule is as wide as all columns together, which can be less than the line width.
            string rule = new string('-', columns.Sum());
            var lines = new List<string> { rule };
            // With no header rows declared, the rule under the header is never added; otherwise
            // header rows are recognised by their cells' IsHeaderCell flag.
            bool headerDone = table.HeaderRowCount == 0;
            foreach (ReportTableRow row in rows)
            {
                bool header = row.Cells.Any(c => c.IsHeaderCell);
                if (!header && !headerDone)
                {
                    // The rule under the header goes in when the first row without header cells
                    // appears.
                    lines.Add(rule);
                    headerDone = true;
                }
                var line = new StringBuilder();
                foreach (ReportTableCell cell in row.Cells)
                {
                    int span = 0;
                    // A merged cell spans the widths of the columns it covers, stopping at the
                    // last column.
                    for (int i = cell.CellIndex; i < cell.CellIndex + Math.Max(1, cell.Merge) && i < columns.Length; i++)
                    {
                        span += columns[i];
                    }
                    string value = (cell.Value ?? string.Empty).Replace("\r", " ").Replace("\n", " ");
                    // Each cell is one space followed by its value aligned in the rest of its
                    // span. Line breaks in a value become spaces so a row stays on one line, and
                    // an over-long value pushes later cells to the right.
                    line.Append(" ").Append(Align(value, cell.Alignment, Math.Max(0, span - 1)));
                }
                lines.Add(line.ToString());
            }
            // A table with only header rows still gets its header rule before the bottom rule.
            if (!headerDone)
            {
                lines.Add(rule);
            }
            lines.Add(rule);
            // The header of a table is kept on one page with its first row.
            int headerLines = Math.Min(lines.Count, table.HeaderRowCount + 3);
            // The kept-together block is the top rule, the HeaderRowCount header rows, the rule
            // under them and the first body row; with one header row that is the first four lines.
            Paginator.WriteText(string.Join(Environment.NewLine, lines.Take(headerLines)), true);
            foreach (string line in lines.Skip(headerLines))
            {
                Paginator.WriteText(line, false);
            }
            // A blank line follows each table.
            Paginator.WriteText(string.Empty, false);
        }

        /// <summary>
        /// Splits the width by the relative column widths (rounded down), widens a column its
        /// values need, and takes that back from the columns with the most room to spare, so
        /// the table fits the width whenever its values do.
        /// </summary>
        private static int[] ColumnSizes(double[] relative, int count, int width, int[] needed)
        {
            // Relative widths are used only when there is one for each column; otherwise every
            // column gets an equal share.
            double total = relative.Length == count ? relative.Sum() : count;
            var sizes = new int[count];
            for (int i = 0; i < count; i++)
            {
                double share = relative.Length == count && total > 0 ? relative[i] / total : 1.0 / count;
                // Each column gets its share of the width rounded down, but never less than its
                // values need.
                sizes[i] = Math.Max(needed[i], (int)(share * width));
            }
            // While the columns are too wide, one character is taken from the column with the most
            // room above its need, with ties going to the first such column. For example, at width
            // 46 with equal shares and needs of 10 and 30, sizes 23 and 30 are 7 too wide, so
            // column 0 gives up 7 and ends at 16.
            for (int excess = sizes.Sum() - width; excess > 0; excess--)
            {
                int roomiest = -1;
                for (int i = 0; i < count; i++)
                {
                    if (sizes[i] > needed[i] && (roomiest < 0 || sizes[i] - needed[i] > sizes[roomiest] - needed[roomiest]))
                    {
                        roomiest = i;
                    }
                }
                if (roomiest < 0)
                {
                    // No column has room to give, so the table stays wider than the width.
                    break;
                }
                sizes[roomiest]--;
            }
            return sizes;
        }

        private sealed class TextTableBuilder : DocumentBuilder2
        {
            private readonly TextContentRenderer renderer;

            public TextTableBuilder(TextContentRenderer renderer)
            {
                this.renderer = renderer;
            }

            public override TableWriter CreateWriter(int headerRowCount, params double[] columnWidths)
            {
                return new TextTableWriter(renderer, headerRowCount, columnWidths);
            }
        }

        private sealed class TextTableWriter : RecordingTableWriter
        {
            private readonly TextContentRenderer renderer;

            public TextTableWriter(TextContentRenderer renderer, int headerRowCount, double[] columnWidths)
                : base(renderer.context.Decoder, headerRowCount, columnWidths)
            {
                this.renderer = renderer;
            }

            protected override void OnClosed()
            {
                // Hands the recorded rows to the renderer for layout.
                renderer.WriteRows(this, WrittenRows);
            }
        }
    }
}
