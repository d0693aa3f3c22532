/*
 * Word/PDF report definition that holds the Wall reporting model and content options for the
 * renderers built on it. Both are required, and a null for either throws ArgumentNullException.
 * WallPagedReportGenerator sets its cover and contents flags when creating it.
 */
namespace WallReportRendering
{
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
    using System;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using ReportHelpers;
    using TextReportInternals;

    internal sealed class WallReportSource : ReportFramework.WordPdf.WordPdfReportDefinition
    {
        private readonly WallReportingModel _model;
        private readonly WallDocumentContentOptions _options;

        public WallReportSource(WallReportingModel model, WallDocumentContentOptions options)
        {
            _model = model ?? throw new System.ArgumentNullException(nameof(model));
            _options = options ?? throw new System.ArgumentNullException(nameof(options));
        }

        public WallReportingModel Model
        {
            get { return _model; }
        }

        public WallDocumentContentOptions Options
        {
            get { return _options; }
        }
    }
}
