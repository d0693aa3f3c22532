// Stand-in for Aspose.Words: the document model (Document, sections, page setup, headers and
// footers, paragraphs). Print does nothing. Save writes .docx through DocumentFormat.OpenXml and .pdf through PDFsharp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Aspose.Words.Properties;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    public sealed class Document
    {
        public Document()
        {
            Sections = new SectionCollection();
            // The new section starts with an empty body, unlike a new Aspose.Words document, whose
            // body already holds one empty paragraph.
            Sections.Add(new Section(this));
        }

        public SectionCollection Sections { get; }

        public BuiltInDocumentProperties BuiltInDocumentProperties { get; } = new BuiltInDocumentProperties();

        /// <summary>Counters of SEQ fields, by sequence name.</summary>
        internal readonly Dictionary<string, int> SequenceCounters = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Prints the document; the stand-in sends nothing to the printer.</summary>
        public void Print(System.Drawing.Printing.PrinterSettings printerSettings)
        {
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Pdf)
                Save(stream, new PdfSaveOptions());
            else
                Save(stream, new OoxmlSaveOptions());
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (saveOptions == null) throw new ArgumentNullException(nameof(saveOptions));
            // Any options other than PdfSaveOptions produce .docx here, whereas Aspose.Words takes
            // the output format from the options' SaveFormat.
            if (saveOptions is PdfSaveOptions pdf)
                Writers.PdfWriter.Write(this, stream, pdf);
            else
                Writers.DocxWriter.Write(this, stream);
        }
    }

    public sealed class SectionCollection : IEnumerable<Section>
    {
        private readonly List<Section> _items = new List<Section>();

        public int Count => _items.Count;

        /// <summary>
        /// Internal here; Aspose.Words gives callers a public indexer over the sections.
        /// </summary>
        internal Section this[int index] => _items[index];

        public void Add(Section section) => _items.Add(section ?? throw new ArgumentNullException(nameof(section)));

        public void RemoveAt(int index) => _items.RemoveAt(index);

        public IEnumerator<Section> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public sealed class Section
    {
        public Section(Document document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
        }

        internal Document Document { get; }

        public PageSetup PageSetup { get; } = new PageSetup();

        /// <summary>Paragraphs and tables of the main text, in order.</summary>
        internal readonly List<object> Body = new List<object>();

        internal readonly Dictionary<HeaderFooterType, HeaderFooter> HeadersFooters = new Dictionary<HeaderFooterType, HeaderFooter>();

        internal HeaderFooter GetOrAddHeaderFooter(HeaderFooterType type)
        {
            if (!HeadersFooters.TryGetValue(type, out HeaderFooter hf))
            {
                hf = new HeaderFooter(type);
                HeadersFooters.Add(type, hf);
            }
            return hf;
        }
    }

    public sealed class HeaderFooter
    {
        internal HeaderFooter(HeaderFooterType type)
        {
            HeaderFooterType = type;
        }

        internal HeaderFooterType HeaderFooterType { get; }

        internal readonly List<object> Blocks = new List<object>();
    }

    /// <summary>Page size and margins in points.</summary>
    public sealed class PageSetup
    {
        private PaperSize _paperSize = PaperSize.Letter;
        private Orientation _orientation = Orientation.Portrait;

        public double PageWidth { get; set; } = 612;
        public double PageHeight { get; set; } = 792;
        public double LeftMargin { get; set; } = 72;
        public double RightMargin { get; set; } = 72;
        public double TopMargin { get; set; } = 72;
        public double BottomMargin { get; set; } = 72;
        public bool RestartPageNumbering { get; set; }
        public int PageStartingNumber { get; set; } = 1;
        public bool DifferentFirstPageHeaderFooter { get; set; }

        /// <summary>
        /// Fixed at 36 points here; Aspose.Words exposes HeaderDistance and FooterDistance as
        /// settable PageSetup properties.
        /// </summary>
        internal const double HeaderDistance = 36;
        internal const double FooterDistance = 36;

        /// <summary>Sets the page size of the paper, in the current orientation.</summary>
        public PaperSize PaperSize
        {
            get => _paperSize;
            set
            {
                _paperSize = value;
                (double w, double h) = value switch
                {
                    PaperSize.A3 => (841.9, 1190.55),
                    PaperSize.A4 => (595.3, 841.9),
                    PaperSize.A5 => (419.55, 595.3),
                    PaperSize.Legal => (612.0, 1008.0),
                    PaperSize.Tabloid => (792.0, 1224.0),
                    _ => (612.0, 792.0),
                };
                bool landscape = _orientation == Orientation.Landscape;
                PageWidth = landscape ? h : w;
                PageHeight = landscape ? w : h;
            }
        }

        /// <summary>Changing the orientation swaps the page width and height.</summary>
        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                if (value != _orientation)
                {
                    double w = PageWidth;
                    PageWidth = PageHeight;
                    PageHeight = w;
                }
                _orientation = value;
            }
        }
    }

    public sealed class Paragraph
    {
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        /// <summary>Text runs, images, fields, breaks and bookmark marks, in order.</summary>
        internal readonly List<object> Inlines = new List<object>();

        /// <summary>Font of the paragraph mark: gives the height of an empty paragraph.</summary>
        internal Font MarkFont = new Font();

        /// <summary>True once a paragraph break ended it; the builder does not write into it again.</summary>
        internal bool Ended;
    }

    /// <summary>The nodes GetChildNodes found, in document order.</summary>
    public sealed class NodeCollection : IEnumerable
    {
        private readonly List<object> _nodes;

        internal NodeCollection(List<object> nodes)
        {
            _nodes = nodes;
        }

        internal int Count => _nodes.Count;

        public IEnumerator GetEnumerator() => _nodes.GetEnumerator();

        internal static NodeCollection Collect(IEnumerable<object> blocks, NodeType type, bool deep)
        {
            var found = new List<object>();
            Walk(blocks, type, deep, found);
            return new NodeCollection(found);
        }

        private static void Walk(IEnumerable<object> blocks, NodeType type, bool deep, List<object> found)
        {
            foreach (object block in blocks)
            {
                if (block is Paragraph && type == NodeType.Paragraph)
                    found.Add(block);
                else if (block is Tables.Table table && deep)
                    WalkTable(table, type, found);
            }
        }

        internal static void WalkTable(Tables.Table table, NodeType type, List<object> found)
        {
            foreach (Tables.Row row in table.Rows)
            {
                foreach (Tables.Cell cell in row.Cells)
                {
                    if (type == NodeType.Cell)
                        found.Add(cell);
                    Walk(cell.Blocks, type, true, found);
                }
            }
        }
    }

    internal sealed class TextRun
    {
        public string Text;
        public Font Font;
    }

    internal sealed class BreakRun
    {
        public BreakType Type;
    }

    internal sealed class BookmarkMark
    {
        public string Name;
        public bool IsStart;
    }
}

namespace Aspose.Words.Properties
{
    public sealed class BuiltInDocumentProperties
    {
        public string Author { get; set; } = string.Empty;
        public string NameOfApplication { get; set; } = string.Empty;
    }
}

namespace Aspose.Words.Bookmarks
{
    /// <summary>A named range of the document: its start and end are marked in paragraphs.</summary>
    public sealed class Bookmark
    {
        internal Bookmark(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Internal and read-only here; Aspose.Words lets callers read and rename a bookmark
        /// through a public Name.
        /// </summary>
        internal string Name { get; }
    }
}

namespace Aspose.Words.Fields
{
    public sealed class Field
    {
        internal Field(string code, string result, Font font)
        {
            Code = code.Trim();
            Result = result ?? string.Empty;
            Font = font;
        }

        internal string Code { get; }

        /// <summary>The shown text; PAGE fields are given the page number when saved.</summary>
        internal string Result { get; }

        internal Font Font { get; }

        internal bool IsPage => Code.Equals("PAGE", StringComparison.OrdinalIgnoreCase)
                                || Code.StartsWith("PAGE ", StringComparison.OrdinalIgnoreCase);
    }
}

namespace Aspose.Words.Layout
{
    /// <summary>Held by the report document for page lookups; the code calls no member of it.</summary>
    public sealed class LayoutCollector
    {
        public LayoutCollector(Document document)
        {
            Document = document;
        }

        internal Document Document { get; }
    }

    public sealed class LayoutEnumerator
    {
        public LayoutEnumerator(Document document)
        {
            Document = document;
        }

        internal Document Document { get; }
    }
}

namespace Aspose.Words.Fonts
{
    /// <summary>Where the PDF writer reads its fonts (Debian's fonts-dejavu-core).</summary>
    public static class FontSettings
    {
        /// <summary>
        /// A static path here; Aspose.Words sets font folders on a FontSettings instance, such as
        /// its default instance, not through a static property.
        /// </summary>
        public static string FontsFolder { get; set; } = "/usr/share/fonts/truetype/dejavu";
    }
}

namespace Aspose.Words.Saving
{
    public abstract class SaveOptions
    {
        public bool MemoryOptimization { get; set; }
    }

    public sealed class PdfSaveOptions : SaveOptions
    {
        public OutlineOptions OutlineOptions { get; } = new OutlineOptions();
    }

    public sealed class OoxmlSaveOptions : SaveOptions
    {
    }

    /// <summary>Which headings and bookmarks become PDF outline entries (0 = none).</summary>
    public sealed class OutlineOptions
    {
        public int DefaultBookmarksOutlineLevel { get; set; }
        public int HeadingsOutlineLevels { get; set; }
    }
}
