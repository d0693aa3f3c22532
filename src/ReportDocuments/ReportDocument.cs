using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Bookmarks;
using Aspose.Words.Layout;
using ReportFramework;
using DocumentNavigation;
using ReportFramework.WordPdf;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Generation.API;

namespace ReportDocuments
{
    public sealed class ReportDocument : ReportDocumentBase, IReportSource, IReportData, IReportDocumentPart, IReportHandler
    {
        public Document Document => Builder.Document;

        /// <summary>
        /// Built on first use and kept until Builder is replaced or the state is cleared.
        /// </summary>
        public LayoutCollector LayoutCollector => _layoutCollector ??= new LayoutCollector(Document);
        /// <summary>
        /// LayoutEnumerator provides methods to navigate the layout tree of the rendered document.
        /// </summary>
        public LayoutEnumerator LayoutEnumerator => _layoutEnumerator ??= new LayoutEnumerator(Document);

        private LayoutEnumerator _layoutEnumerator;
        private LayoutCollector _layoutCollector;
        private readonly IList<OutlineEntry> _outlines = new List<OutlineEntry>();
        /// <summary>
        /// DocumentBuilder is able to add content such as text and images to the document.
        /// </summary>
        private DocumentBuilder _builder;
        public DocumentBuilder Builder
        {
            get => _builder;
            // The cached layout collector and enumerator are bound to the previous builder's
            // document, so they are dropped here and rebuilt for the new one when next read.
            set
            {
                _layoutEnumerator = null;
                _layoutCollector = null;
                _builder = value;
            }
        }

        /// <summary>
        /// List of bookmark thats help to build the navigation panel.
        /// </summary>
        public IList<OutlineEntry> Outlines => _outlines;

        public override void ClearState()
        {
            base.ClearState();
            Builder = null;
            _outlines.Clear();
        }
    }
}
