/*
 * Text-report document context that pairs a paginator with an HtmlTextDecoder and carries the Wall
 * content options, which must not be null.
 */
namespace WallReportRendering
{
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
    using System;

    internal sealed class WallDocumentContext : TextReportInternals.TextContentPagedReportDocumentContext
    {
        private readonly WallDocumentContentOptions _options;

        public WallDocumentContext(TextReportInternals.TextPaginator paginator, bool includeTestTags, string producProductAndVersion, WallDocumentContentOptions options) : base(paginator, new HtmlTextDecoder(), includeTestTags, producProductAndVersion)
        {
            // Null options fail here rather than later, when a section reads them.
            _options = options ?? throw new ArgumentNullException("options");
        }

        public WallDocumentContentOptions Options
        {
            get { return _options; }
        }
    }
}
