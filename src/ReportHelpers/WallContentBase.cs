/*
 * ReportSectionBase is a report page bound to a ReportContext. Through the context it reaches the
 * model and the content options, which turn an Option into the bookmark name used when writing
 * tables and notes. ReportContext carries the options and model, which must not be null, and
 * settings, which may be null. It passes the writer and flag to its base.
 */
using System;
using System.Collections.Generic;

namespace ReportHelpers
{
    internal abstract class ReportSectionBase : ReportFramework.ReportPage
    {
        private readonly ReportContext context;

        protected ReportSectionBase(ReportContext context)
           : base(context)
        {
            this.context = context;
        }

        public ReportContext Context
        {
            get
            {
                return context;
            }
        }

        protected MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel Model
        {
            get
            {
                return Context.Model;
            }
        }

        protected MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions Options
        {
            get
            {
                return Context.Options;
            }
        }

        /// <summary>
        /// The bookmark name comes from the options for the given option. The items, flag and name
        /// are then passed to WriteNotes.
        /// </summary>
        public void AddItemsWithOption(System.Collections.Generic.IEnumerable<string> items, bool flag, MeldaZa.CoreAssets.GUI.Reporter.Core.Data.Option option)
        {
            WriteNotes(items, flag, Options.GetBookmarkName(option));
        }

        protected MeshLoading.RowOperationResult GetLayoutFor(ReportFramework.GridRowData row)
        {
            return null;
        }

        protected void ApplyLayout(ReportFramework.GridRowData row, MeshLoading.RowOperationResult result)
        {
        }

        /// <summary>
        /// Writes the row as a table under the bookmark name the options give for this option.
        /// </summary>
        public void AddWithOption(ReportFramework.GridRowData row, MeldaZa.CoreAssets.GUI.Reporter.Core.Data.Option option)
        {
            WriteTable(row, Options.GetBookmarkName(option));
        }

        /// <summary>
        /// An empty body-text paragraph is always written first. The extra U+001E marker is written
        /// only when the renderer is the paged text content renderer and RenderXmlTestTags is set.
        /// </summary>
        protected void WriteRenderMarkers()
        {
            Renderer.CheckStringAndWriteFormattedTextInDocumentBuilder(string.Empty, Aspose.Words.StyleIdentifier.BodyText, null, null, null);

            if (Context.Renderer is MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text.TextContentRenderer && Context.RenderXmlTestTags)
            {
                Context.Renderer.WriteAligned('\u001E'.ToString(), Aspose.Words.StyleIdentifier.BodyText, Aspose.Words.ParagraphAlignment.Left);
            }
        }
    }

    public sealed class ReportContext : ReportFramework.ReportContextBase
    {
        private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions options;
        private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model;
        private readonly ReportGeneration.ReporterSettings2 settings;

        public ReportContext(
            Formatting.IReportWriter writer,
            MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions options,
            MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model,
            ReportGeneration.ReporterSettings2 settings,
            bool flag)
            : base(writer, flag)
        {
            // Settings is stored without a null check, so Settings may return null.
            this.settings = settings;
            this.options = options ?? throw new System.ArgumentNullException("options");
            this.model = model ?? throw new System.ArgumentNullException("model");
        }

        public MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions Options
        {
            get
            {
                return options;
            }
        }

        public MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel Model
        {
            get
            {
                return model;
            }
        }

        public ReportGeneration.ReporterSettings2 Settings
        {
            get
            {
                return settings;
            }
        }
    }
}
