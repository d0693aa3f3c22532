/*
 * Builds a PDF with a header table and an image table, and keeps it in memory. The result carries
 * the builder, the document and the PDF stream, with the stream rewound to the start.
 */
using Aspose.Words;

using System.IO;

using Helpers;
using Pagination;
using ReportFramework;

using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Pages;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf;

namespace ReportGeneration
{
	internal sealed class CoverPageReportGenerator : ReportGeneratorBase
	{
		public ReportResult GenerateDocument(ReportRequest request, ImagePrintOptions printOptions)
		{
			DocumentBuilder builder = new DocumentBuilder();
			Document document = builder.Document;

			DocumentSetup.Initialize();

			// SetupPage runs before the margin lines, so the four print-option margins below
			// replace any margins it set.
			WordPdfReportGeneratorCore.SetupPage(builder, printOptions);
			// The margins chosen in the print dialog, in points.
			builder.PageSetup.LeftMargin = printOptions.Margins.Left;
			builder.PageSetup.TopMargin = printOptions.Margins.Top;
			builder.PageSetup.RightMargin = printOptions.Margins.Right;
			builder.PageSetup.BottomMargin = printOptions.Margins.Bottom;

			builder.Font.Size = printOptions.FontInfo.TableOfContentsContentFontSize;
			builder.Font.Color = System.Drawing.Color.Black;
			builder.Font.Name = DocumentStyles.FontName;

			CoverPageWriter.WriteCoverPage(builder, printOptions, request.ProductInfo, request.LicenseInfo,
					request.FilePath);

			// The cast throws InvalidCastException if ImageData holds any type other than
			// ReporterImageData.
			ScreenshootsPage.AppendImageTable(builder, (ReporterImageData)request.ImageData, false);

			MemoryStream stream = new();
			document.Save(stream, SaveFormat.Pdf);
			// Save leaves the stream at its end, so it is rewound here and the caller can read the
			// PDF from its first byte.
			stream.SeekToBeginning();

			return new ReportResult()
			{
				Builder = builder,
				Document = document,
				PdfReport = stream,
			};
		}
	}
}
