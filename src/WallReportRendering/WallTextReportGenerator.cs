/*
 * Builds the plain-text report. A PageHeaderRenderer paginator, with the default line count and
 * the test-tag flag, feeds a WallDocumentContext. A CoverPageRenderer on that context goes into
 * the report definition, and the base generator is initialized with both.
 */
namespace WallReportRendering
{
    using ReportGeneration;
    using System.IO;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Paged;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using ReportHelpers;
    using TextReportInternals;

    internal sealed class WallTextReportGenerator : TextReportInternals.IReportRenderer
    {
        public WallTextReportGenerator(WallDocumentContentOptions options, WallReportingModel model, ReporterSettings2 contentDefinition, bool includeTestTags, ITextWriter common) : base(includeTestTags)
        {
            WallDocumentContext context = new WallDocumentContext(new PageHeaderRenderer(DefaultNumberOfLines, model, common) { WriteXmlTestTags = includeTestTags }, includeTestTags, model.GeneralInfo.ProductAndVersion, options);
            WallPagedReportDefinition definition = new WallPagedReportDefinition(new ReportContext(new CoverPageRenderer(context), options, model, contentDefinition, includeTestTags));

            Initialize(context, definition);
        }

        protected override void WriteTo(Stream outputStream)
        {
            // Output is whatever the paginator has collected, saved to the given stream.
            DocumentContext.Paginator.SaveTo(outputStream);
        }
    }
}
