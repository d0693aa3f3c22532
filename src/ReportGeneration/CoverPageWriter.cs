/*
 * Writes a borderless table of three rows and two columns into the primary header, so it repeats
 * on every page. Each row pairs text on the left with a value on the right: product info with the
 * page number, license info with today's date, and the file path with the current time. The
 * builder's font is pushed on entry and popped on exit. The font is then cleared, and the cursor
 * goes back to the body so the caller's later content lands in the document.
 */
using System;
using System.Drawing;

using Aspose.Words;
using Aspose.Words.Tables;

using Pagination;
using ReportFramework;

using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using MeldaZa.CoreAssets.Localizer;

namespace ReportGeneration;

internal static class CoverPageWriter
{
	public static void WriteCoverPage(DocumentBuilder builder, ImagePrintOptions printOptions, string productInfo, string licenseInfo, string filePath)
	{
		builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
		builder.PushFont();
		builder.Font.Size = printOptions.FontInfo.ContentFontSize;
		builder.Font.Color = DocumentStyles.TextColor;
		builder.Font.Name = DocumentStyles.FontName;

		Table table = builder.StartTable();
		builder.RowFormat.HeightRule = HeightRule.Auto;
		builder.CellFormat.WrapText = true;

		// The widths 83 and 17 add up to 100, and every row uses the same split.
		CellFormatting.AddCell(builder, productInfo, 83d, false, true, ParagraphAlignment.Left);
		CellFormatting.AddCell(builder, Localization.StringPage, 17d, false, true, ParagraphAlignment.Right);
		builder.Font.Bold = true;
		// The PAGE field goes into the same cell, after the page label, and takes its number per
		// page when the document is laid out.
		builder.InsertField("PAGE", string.Empty);
		builder.Font.Bold = false;
		builder.EndRow();

		CellFormatting.AddCell(builder, licenseInfo, 83d, false, true, ParagraphAlignment.Left);
		// "d" and "t" are the current culture's short date and short time, both taken from the
		// clock when the header is written.
		CellFormatting.AddCell(builder, DateTime.Now.Date.ToString("d"), 17d, false, true, ParagraphAlignment.Right);
		builder.EndRow();

		// A null, empty or whitespace path shows the untitled text instead. Any other path is
		// compacted with the limit 100.
		string path = !string.IsNullOrWhiteSpace(filePath) ? LayoutHelper.CompactPath(filePath, 100) : Strings.StringUntitled;
		CellFormatting.AddCell(builder, path, 83d, false, true, ParagraphAlignment.Left);
		CellFormatting.AddCell(builder, DateTime.Now.ToString("t"), 17d, false, true, ParagraphAlignment.Right);
		builder.EndRow();

		table.ClearBorders();
		builder.EndTable();
		table.SetShading(TextureIndex.TextureNone, Color.White, Color.White);

		builder.PopFont();
		// After PopFont this resets the font to defaults, so the caller's earlier font settings
		// don't carry on into the body.
		builder.Font.ClearFormatting();
		builder.MoveToDocumentEnd();
	}
}
