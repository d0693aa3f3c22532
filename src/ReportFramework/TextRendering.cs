using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words;
using cz;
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
        public const int DefaultLineWidth = 93;

        private readonly int linesInPage;
        private ITextWriter writer;
        private int lineOnPage;
        private int pageNumber;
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

        public int CurrentPageNumber => Math.Max(1, pageNumber);

        public int RemainingLines => pageStarted ? linesInPage - lineOnPage : linesInPage;

        /// <summary>Empties the output and starts again at page 1.</summary>
        public void Reset()
        {
            writer.Clear();
            lineOnPage = 0;
            pageNumber = 0;
            pageStarted = false;
            AddHeaderToFirstPage = true;
        }

        /// <summary>Writes text, line by line; long lines are split at the line width.</summary>
        public void WriteText(string text, bool keepOnPage)
        {
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            if (text != null && text.EndsWith("\r\n", StringComparison.Ordinal))
            {
                lines = lines.Take(lines.Length - 1).ToArray();
            }
            if (keepOnPage && pageStarted && lines.Length <= linesInPage && lines.Length > RemainingLines)
            {
                NewPage();
            }
            foreach (string line in lines)
            {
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
            pageStarted = false;
        }

        private void WriteLine(string line)
        {
            if (!pageStarted || lineOnPage >= linesInPage)
            {
                StartPage();
            }
            writer.Write(line.TrimEnd());
            writer.Write(Environment.NewLine);
            lineOnPage++;
        }

        private void StartPage()
        {
            pageNumber++;
            pageStarted = true;
            lineOnPage = 0;
            if (pageNumber > 1)
            {
                writer.Write('\f');
            }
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

        public BookmarkMap DocumentMap { get; private set; } = new BookmarkMap();

        /// <summary>Headings with their numbers and pages, in order, from the last rendering.</summary>
        public List<ReportHeading> Headings { get; } = new List<ReportHeading>();

        public Dictionary<string, int> BookmarkPages { get; } = new Dictionary<string, int>(StringComparer.Ordinal);

        public jc.ImagePrintOptions PrintOptions { get; set; }

        internal void Clear()
        {
            DocumentMap = new BookmarkMap();
            Headings.Clear();
            BookmarkPages.Clear();
        }
    }

    /// <summary>
    /// Base of the text report generators: renders the report definition through the paginator,
    /// twice when a table of contents needs the page numbers of the headings.
    /// </summary>
    public abstract class IReportRenderer
    {
        public const int DefaultNumberOfLines = 66;

        private lw.ReportDefinitionBase definition;

        protected IReportRenderer(bool includeTestTags)
        {
            IncludeTestTags = includeTestTags;
        }

        public bool IncludeTestTags { get; }

        public TextContentPagedReportDocumentContext DocumentContext { get; private set; }

        public BookmarkMap DocumentMap => DocumentContext.DocumentMap;

        public int NumberOfPages => DocumentContext.Paginator.NumberOfPages;

        protected void Initialize(TextContentPagedReportDocumentContext context, lw.ReportDefinitionBase definition)
        {
            DocumentContext = context ?? throw new ArgumentNullException(nameof(context));
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        public void ApplyPrintOptions(jc.ImagePrintOptions printOptions)
        {
            DocumentContext.PrintOptions = printOptions;
        }

        public void Render(jc.ImagePrintOptions printOptions)
        {
            ApplyPrintOptions(printOptions);
            RenderPages();
            // The second pass writes the contents with the pages found by the first.
            List<ReportHeading> headings = DocumentContext.Headings.ToList();
            Dictionary<string, int> pages = DocumentContext.BookmarkPages.ToDictionary(p => p.Key, p => p.Value);
            DocumentContext.Paginator.Reset();
            DocumentContext.Clear();
            DocumentContext.PreviousHeadings = headings;
            DocumentContext.PreviousPages = pages;
            RenderPages();
        }

        private void RenderPages()
        {
            foreach (lw.csl page in definition.Pages)
            {
                page.RenderPages();
            }
        }

        public void Generate(Func<Stream> sink)
        {
            using (Stream stream = sink())
            {
                WriteTo(stream);
            }
        }

        protected abstract void WriteTo(Stream outputStream);
    }
}
