/*
 * Renders the wall tabular report as comma-separated text. The constructor pairs a
 * SymbolNormalizer with the caller's writer in an ExportContext, so report text is normalised
 * before it is written. It then checks options and model, builds a WallTabularReportDefinition
 * with its last argument false, and sets it as the definition. BuildSections is overridden with an
 * empty body, so no sections are built when this override is called.
 */
#region Using Directives

using System;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tabular;

#endregion Using Directives
namespace App.Reporting.Tabular
{
	internal sealed class TabularReportBuilder : App.Reporting.Text.CsvRenderer
	{
		private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model;
		private readonly ReportGeneration.ReporterSettings2 settings;

		#region Constructors
		public TabularReportBuilder(
		MeldaZa.CoreAssets.AppManager.Wall.Reporting.WallDocumentContentOptions options,
        MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model,
        TextReportInternals.ITextWriter writer,
		ReportGeneration.ReporterSettings2 settings)
			: base(new TextReportInternals.ExportContext(new SymbolNormalizer(), writer))
		{
			if (options == null)
			{
				throw new System.ArgumentNullException("options");
			}

			this.model = model ?? throw new System.ArgumentNullException("model");

            // Settings is not checked and may be null, unlike in the Excel report.
            this.settings = settings;

			// False here, where the Excel report passes true.
			WallTabularReportDefinition reportDefinition = new WallTabularReportDefinition(options, model, false);
			this.SetDefinition(reportDefinition);
		}
		#endregion Constructors

		#region Methods
		protected override void BuildSections()
		{
		}

		#endregion Methods
	}
}
