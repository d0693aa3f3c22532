/*
 * Builds the Word/PDF report. The constructor wraps the model and options in a WallReportSource
 * and hands that same source to a CoverPageBuilder inside the report definition. It then
 * initializes the base generator with both. BuildDocument sets document properties and the
 * first-page layout, and passes program, licensee and file name to CoverPageWriter. After that it
 * renders every page section in order, creates bookmarks and updates fields.
 */
namespace WallReportRendering
{
    using ReportHelpers;
    using ReportGeneration;
    using System;
    using System.Linq;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Paged;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using Records;

    internal sealed class WallPagedReportGenerator : MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf.WordPdfReportGeneratorCore
    {
        private readonly WallDocumentContentOptions _options;
        private readonly WallReportSource _source;
        private bool _updateRelatedFields;
        private readonly WallReportingModel _model;

        public WallPagedReportGenerator(WallDocumentContentOptions options, ReporterSettings2 contentDefinition, WallReportingModel model)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _model = model ?? throw new System.ArgumentNullException(nameof(model));
            // The cover, contents and table-splitting flags and the contents bookmark name are
            // copied from the options when the source is created.
            _source = new WallReportSource(model, options)
            {
                IncludeCover = options.Cover.IsIncluded(),
                IncludeTableOfContents = options.Contents.IsIncluded(),
                SplitLongTables = options.SplitLongTables,
                TableOfContentsBookmarkName = options.Contents.BookmarkName
            };

            WallPagedReportDefinition definition = new WallPagedReportDefinition(new ReportContext(new CoverPageBuilder(_source), options, model,
                contentDefinition, false));
            Initialize(_source, definition);

            // Field updating is on by default.
            UpdateRelatedFields = true;
        }

        public bool UpdateRelatedFields
        {
            set
            {
                _updateRelatedFields = value;
            }
            get
            {
                return _updateRelatedFields;
            }
        }

        private WallReportingModel Model
        {
            get { return _model; }
        }

        protected override void BuildDocument(ReportFramework.ReportDefinitionBase definition)
        {
            if(definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            SetDocumentProperties();

            // A separate first-page header and footer is used only when the cover is included,
            // which keeps the cover's disclaimer footer on the first page alone.
            Builder.CurrentSection.PageSetup.DifferentFirstPageHeaderFooter = _options.Cover.IsIncluded();
            LicenseInfo gi = Model.GeneralInfo;
            string programName = "MELDAZA - " + gi.ProductAndVersion;
            string licensee = string.Format(MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization.StringLicensedTo0LicenseID1, gi.LicenseeName, gi.LicenseId);
            // Same licensee rule as the text report's page header: trial licenses show the locking
            // code and user in place of the license ID.
            if (gi.IsTrial)
            {
                licensee = "Trial. Locking code: " + gi.LockingCode + ", User: " + gi.LicenseeName;
            }

            string fileName = gi.FileName;
            CoverPageWriter.WriteCoverPage(Builder, DocumentContext.PrintOptions, programName, licensee, fileName);

            foreach (var page in definition.Pages)
            {
                page.RenderPages();
            }

            // Runs once, after every page section has rendered.
            CreateBookmarks();

            if (UpdateRelatedFields)
            {
                // Only the first page's fields are updated; with no pages, nothing is updated.
                definition.Pages.FirstOrDefault()?.UpdateFields();
            }
        }

        private void SetDocumentProperties()
        {
            // Each property is set only when its value is not blank; otherwise the document keeps
            // what it already had.
            if (!string.IsNullOrWhiteSpace(Environment.UserName))
            {
                _source.Document.BuiltInDocumentProperties.Author = Environment.UserName;
            }
            if (!string.IsNullOrWhiteSpace(Model.GeneralInfo.ProductAndVersion))
            {
                _source.Document.BuiltInDocumentProperties.NameOfApplication = Model.GeneralInfo.ProductAndVersion;
            }
        }
    }
}
