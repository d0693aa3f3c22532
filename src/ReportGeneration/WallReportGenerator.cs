/*
 * Turns one wall model into reports in every format that has a non-blank path in ReportSettings.
 * The two-argument overload builds content options from the model first, and shows the analytical
 * model and results when test tags are requested. The three-argument overload checks its inputs
 * and builds print options from the model's unit system and the font-size setting. It then writes
 * Excel, text and CSV in that order. Last comes one paged generation that both the PDF and Word
 * outputs share. Every output file is opened through the file system service.
 */
using System;
using System.IO;

using App.Reporting.Tabular;
using CoreUtilities;
using Helpers;
using TextReportInternals;
using WallReportRendering;
using ReportFramework;
using ReportFramework.WordPdf;

using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;

using Aspose.Words.Saving;

using ReporterUnitsSystem = MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API.ReporterUnitsSystem;

namespace ReportGeneration;

internal sealed class WallReportGenerator
{
	private readonly IFileSystemService fileSystemService;
	private readonly ReporterSettings2 settingsManager;

	public WallReportGenerator(ReporterSettings2 settingsManager, IFileSystemService fileSystemService)
	{
		this.fileSystemService = fileSystemService ?? throw new ArgumentNullException(nameof(fileSystemService));
		this.settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));
	}

	public void GenerateReports(WallReportingModel model, ReportSettings settings)
	{
		var contentOptions = CreateDocumentContentOptions(model);

		if (settings.RenderXmlTestTags)
		{
			contentOptions.AnalyticalModel.Visible(true);
			contentOptions.Results.Visible(true);
		}

		GenerateReports(model, settings, contentOptions);
	}

	public void GenerateReports(WallReportingModel model, ReportSettings settings, WallDocumentContentOptions contentOptions)
	{
		if (model is null)
		{
			throw new ArgumentNullException(nameof(model));
		}

		if (settings is null)
		{
			throw new ArgumentNullException(nameof(settings));
		}

		// The model's unit system is cast to the reporter's enum to pick the units context.
		// CreatePrintOptions receives true only for USCustomary.
		ImagePrintOptions printOptions = ((IReportNavigator)settingsManager)
			.GetUnitsContext((ReporterUnitsSystem)model.Input.ModelInfo.UnitSystem, PrintOptionsMode.Default)
			.CreatePrintOptions(model.Input.ModelInfo.UnitSystem == UnitSystem.USCustomary);
		printOptions.FontInfo = ReportFontSizeInfoProvider.Instance.Get(settingsManager.ReportFontSize);

		// This replaces any SplitLongTables value the caller set on contentOptions with the stored
		// setting.
		contentOptions.SplitLongTables = settingsManager.ReporterSplitLongTables;

		if (!string.IsNullOrWhiteSpace(settings.XlsReportPath))
		{
			ConsoleLog.WriteInfo(Strings.StringGeneratingExcelReport.ToProgressText(), true);
			ExcelTableOfContentsReport gen = new ExcelTableOfContentsReport(contentOptions, model, settingsManager, settings.UseSimpleExcelSheetName);
			// The output file is opened through a factory, so it is created only when Save asks
			// for the stream.
			gen.Save(() => fileSystemService.OpenWrite(settings.XlsReportPath));
		}

		if (!string.IsNullOrWhiteSpace(settings.TxtReportPath))
		{
			ConsoleLog.WriteInfo(Strings.StringGeneratingTXTReport.ToProgressText(), true);
			using TempFileBuffer _recordData = new TempFileBuffer();

			StreamTextWriter _textWriter = new StreamTextWriter(_recordData.Stream);
			WallTextReportGenerator txt = new WallTextReportGenerator(contentOptions, model, settingsManager, settings.RenderXmlTestTags, _textWriter);
			txt.Render(printOptions);
			txt.Generate(() => fileSystemService.OpenWrite(settings.TxtReportPath));
		}

		if (!string.IsNullOrWhiteSpace(settings.CsvReportPath))
		{
			ConsoleLog.WriteInfo(Strings.StringGeneratingCSVReport.ToProgressText(), true);
			using TempFileBuffer _recordData = new TempFileBuffer();

			StreamTextWriter _textWriter = new StreamTextWriter(_recordData.Stream);
			TabularReportBuilder txt = new(contentOptions, model, _textWriter, settingsManager);
			txt.Write(() => fileSystemService.OpenWrite(settings.CsvReportPath));
		}

		if (!string.IsNullOrWhiteSpace(settings.PdfReportPath) || !string.IsNullOrWhiteSpace(settings.DocReportPath))
		{
			// Generate runs once here, so the PDF and Word outputs below come from the same
			// generated content.
			WallPagedReportGenerator gen = new WallPagedReportGenerator(contentOptions, settingsManager, model);
			gen.Generate(printOptions);

			if (!string.IsNullOrWhiteSpace(settings.PdfReportPath))
			{
				ConsoleLog.WriteInfo(Strings.StringGeneratingPDFReport.ToProgressText(), true);

				MemoryStream pdfStream = new MemoryStream();
				gen.Render();

				gen.Document.Save(pdfStream, new PdfSaveOptions
				{
					OutlineOptions = { DefaultBookmarksOutlineLevel = 8, HeadingsOutlineLevels = 8 },
					MemoryOptimization = true,
				});

				// Save leaves the memory stream at its end, so it is rewound for OutlineExtractor,
				// which reads it together with the document context map.
				pdfStream.SeekToBeginning();

				OutlineExtractor merger = new OutlineExtractor(pdfStream, gen.DocumentContext.Map);
				merger.Extract();

				// The stream is rewound a second time so that CopyTo writes the whole PDF,
				// wherever the extractor left the position.
				pdfStream.SeekToBeginning();

				using Stream fsPdfStream = fileSystemService.OpenWrite(settings.PdfReportPath);
				pdfStream.CopyTo(fsPdfStream);
			}

			if (!string.IsNullOrWhiteSpace(settings.DocReportPath))
			{
				ConsoleLog.WriteInfo(Strings.StringGeneratingWordReport.ToProgressText(), true);

				// The Word output is written by Render with the Word section and a factory that
				// opens the target file.
				gen.Render(ReportSection.Word, () =>
				{
					return fileSystemService.OpenWrite(settings.DocReportPath);
				});
			}
		}
	}

	private WallDocumentContentOptions CreateDocumentContentOptions(WallReportingModel model)
	{
		WallDocumentContentOptions ctx = new WallDocumentContentOptions();

		DocumentContentOptionsHelper _optionHelper = new DocumentContentOptionsHelper(ctx, model);

		int r = 0;
		// r numbers the screenshot options in model order, so the first is SP_SCR_B_0, the next
		// SP_SCR_B_1, and so on. The created objects are discarded, and only their construction
		// with ctx.Screenshoots as parent is kept.
		model.Screenshots.ForEach((s) => _ = new WallScreenshotOption(s, ctx.Screenshoots, $"SP_SCR_B_{r++}"));

		_optionHelper.UpdateOptionStates();
		_optionHelper.RebuildLoadCombinationOptions();

		return ctx;
	}
}
