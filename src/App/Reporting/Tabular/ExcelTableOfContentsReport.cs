/*
 * Writes the wall tabular report as an Excel workbook, with a contents sheet. The constructor
 * checks its arguments and builds a WallTabularReportDefinition with its last argument true, then
 * hands it to SetDefinition. Column widths come from a ColumnWidthProvider that enlarges widths by
 * 10%. BuildSections sets the contents bookmark before the base class builds the sections.
 */
#region Using Directives
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tabular;

#endregion Using Directives
namespace App.Reporting.Tabular
{ 
	internal sealed class ExcelTableOfContentsReport : App.Reporting.Excel.ExcelWriterBase
	{
		private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions options;
        private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model;
		private readonly ReportGeneration.ReporterSettings2 settings;
		private readonly Formatting.IColumnMapper columnMapper;

		/// <summary>
		/// Options, model and settings must not be null. Unlike the text builder, settings is
		/// checked here.
		/// </summary>
		public ExcelTableOfContentsReport(
		MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions options,
		MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model,
		ReportGeneration.ReporterSettings2 settings,
		bool flag)
			: base(new App.Reporting.Excel.WorkbookContext(new RichTextWriter()), flag)
		{
			if (options == null)
			{
				throw new System.ArgumentNullException("options");
			}

			this.options = options;
			this.model = model ?? throw new System.ArgumentNullException("model");
			this.settings = settings ?? throw new System.ArgumentNullException("settings");
			// With false, every width from the provider is 1.1 times its listed value, for example
			// 180 becomes 198.
			this.columnMapper = new ColumnWidthProvider(model, false);

			// The last argument is true here and false in TabularReportBuilder, so the two formats
			// build their definitions differently.
			WallTabularReportDefinition wallTabularReportDefinition = new WallTabularReportDefinition(options, model, true);
			this.SetDefinition(wallTabularReportDefinition);
		}
		#region Methods
		/// <summary>
		/// Returns whatever the provider gives, including null for a null row or an unlisted table
		/// type.
		/// </summary>
		protected override int[] GetColumnWidths(ReportFramework.GridRowData row)
		{
			return this.columnMapper.GetColumnWidths(row);
		}

		protected override void BuildSections()
		{
			// The contents sheet, written after the sections whatever the contents option says,
			// takes this bookmark, so it is always set.
			this.TableOfContentsBookmarkName = this.options.Contents.BookmarkName;
			// The assignment comes first so that the base build already sees the bookmark name.
			base.BuildSections();
		}

		/// <summary>
		/// Passes the call to the base unchanged.
		/// </summary>
		protected override void AddParagraph(string text, ReportFramework.GridRowData row)
		{
			base.AddParagraph(text, row);
		}
		#endregion Methods
	}
}
