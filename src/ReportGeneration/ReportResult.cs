using System;
using System.IO;
using Aspose.Words;

namespace ReportGeneration
{
	/// <summary>
	/// A generated report: the document, the builder it was written with and the saved PDF.
	/// </summary>
	internal sealed class ReportResult
	{
		public DocumentBuilder Builder { get; set; }

		public Document Document { get; set; }

		/// <summary>The PDF, positioned at its start.</summary>
		public Stream PdfReport { get; set; }
	}

	/// <summary>Base of the generators of single-view reports.</summary>
	internal abstract class ReportGeneratorBase
	{
	}

	/// <summary>
	/// Document settings shared by every generated report: the fonts the PDF writer embeds.
	/// </summary>
	internal static class DocumentSetup
	{
		/// <summary>Uses the system fonts folder when there is one.</summary>
		public static void Initialize()
		{
			string fonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			if (!string.IsNullOrEmpty(fonts) && Directory.Exists(fonts))
			{
				Aspose.Words.Fonts.FontSettings.FontsFolder = fonts;
			}
		}
	}
}
