using System;
using System.Collections.Generic;
using Aspose.Words;
using ReportFramework;

namespace Formatting
{
    /// <summary>
    /// What a report section writes through: headings, paragraphs, notes and tables. The text
    /// renderer and the Word/PDF renderer both implement it.
    /// </summary>
    public interface IReportWriter
    {
        /// <summary>Writes a heading or paragraph; a bookmark name marks it for the contents.</summary>
        void Write(string text, StyleIdentifier style, string bookmarkName = null);

        void CheckStringAndWriteFormattedTextInDocumentBuilder(string text, StyleIdentifier style, ParagraphAlignment? alignment, string bookmarkName, bool? bold);

        void WriteAligned(string text, StyleIdentifier style, ParagraphAlignment alignment);

        /// <summary>Writes note lines before (after = false) or after a table.</summary>
        void WriteNotes(IEnumerable<string> items, bool after, string bookmarkName);

        /// <summary>Writes a table part.</summary>
        void WriteTable(GridRowData table, string bookmarkName);

        void InsertPageBreak();

        void WriteTableOfContents(bool includePageNumbers);

        void RenderCover();

        void RefreshApplicabilityIndications(int level);
    }
}

namespace ReportFramework
{
    /// <summary>
    /// What the sections of one report run share: the renderer they write through.
    /// </summary>
    public abstract class ReportContextBase
    {
        protected ReportContextBase(Formatting.IReportWriter renderer, bool renderXmlTestTags)
        {
            Renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
            RenderXmlTestTags = renderXmlTestTags;
        }

        public Formatting.IReportWriter Renderer { get; }

        public bool RenderXmlTestTags { get; }
    }

    /// <summary>
    /// One part of a paged report.
    /// </summary>
    public abstract class ReportPage
    {
        private readonly ReportContextBase context;

        protected ReportPage(ReportContextBase context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        protected Formatting.IReportWriter Renderer => context.Renderer;

        public virtual void RenderPages()
        {
            WriteSection();
        }

        public virtual void WriteSection()
        {
        }

        /// <summary>Fields (page numbers, contents) are filled when the document is saved.</summary>
        public virtual void UpdateFields()
        {
        }

        protected void WriteNotes(IEnumerable<string> items, bool after, string bookmarkName)
        {
            Renderer.WriteNotes(items, after, bookmarkName);
        }

        protected void WriteTable(GridRowData table, string bookmarkName)
        {
            Renderer.WriteTable(table, bookmarkName);
        }
    }

    /// <summary>
    /// The parts of a paged report, in order.
    /// </summary>
    public abstract class ReportDefinitionBase
    {
        private readonly List<ReportPage> pages = new List<ReportPage>();

        public IReadOnlyList<ReportPage> Pages => pages;

        protected void AddPage(ReportPage page)
        {
            pages.Add(page ?? throw new ArgumentNullException(nameof(page)));
        }
    }
}
