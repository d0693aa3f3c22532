/*
 * Adds the screenshots part of the report. Each included screenshot option gets a new section with
 * the cover page header and reset page numbering, then headings and a two-row table. The first row
 * holds the image, scaled to the page's free area. The second row nests an info table with the
 * project, the diagram text and an origin indicator image. AppendImageTable computes the free
 * space once and passes it on, so the nested table and its cell helpers size their widths against
 * the same area.
 */
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using ReportFramework.WordPdf;
using ReportFramework;
using Pagination;
using ReportGeneration;
using ReportHelpers;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using WallReportRendering;
using Size = MeldaZa.CoreAssets.Infrastructure.Data.Size;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Pages
{
	internal sealed class ScreenshootsPage : ReportSectionBase
	{
		#region Const

		/// <summary>
		/// Height in points of the info row under the image. It is also the width of the origin
		/// indicator column, so the picture loses this much height and the text column this much
		/// width.
		/// </summary>
		private const double Height = 60.0;

		#endregion

		public ScreenshootsPage(ReportContext context) : base(context)
		{ }

		#region Methods

		public override void WriteSection()
		{
			Option option = Options.Screenshoots;
			if (!option.AnyIncluded())
				return;

			// With any other renderer, this section writes nothing.
			if (Renderer is CoverPageBuilder renderer)
			{
				List<WallScreenshotOption> children = option.Children.OfType<WallScreenshotOption>().Where(op => op.AnyIncluded()).ToList();
				if (!children.Any())
					return;

				DocumentBuilder builder = renderer.Builder;
				// True when any other report part is included. Only when none is can the existing
				// section be removed below.
				bool restartPageNumbering = Options.ProjectGeneralInformation.AnyIncluded() ||
				                            Options.ProjectSolverOptions.AnyIncluded() ||
				                            Options.Definitions.AnyIncluded() ||
				                            Options.Assignments.AnyIncluded() ||
				                            Options.AnalyticalModel.AnyIncluded() ||
				                            Options.Results.AnyIncluded() ||
				                            Options.CoverContents.AnyIncluded();

				foreach (var child in children)
				{
					// Each child is compared with the list's first element. Only the first gets
					// the Screenshots heading and the 95-point footer allowance.
					bool firstImage = child == children.First();
					ImagePrintOptions printOptions = child.Image.PrintOptions ?? renderer.ContextCore.PrintOptions;

					// When screenshots are the only included part and the document still has just
					// its one starting section, that section is removed before the first image.
					// The screenshots section then replaces it instead of following it.
					if (!restartPageNumbering && builder.Document.Sections.Count == 1 && firstImage)
						builder.Document.Sections.RemoveAt(0);

					// Each screenshot gets its own section, and the builder moves into it before
					// writing. The cover page header and page numbering setup therefore apply to
					// that section.
					builder.Document.Sections.Add(new Section(builder.Document));
					builder.MoveToSection(builder.Document.Sections.Count - 1);
					builder.CurrentSection.PageSetup.RestartPageNumbering = false;

					var modelInfo = Model.GeneralInfo;
					string lHS = "MELDAZA - " + Model.GeneralInfo.ProductAndVersion;
					string rHS = string.Format(Localization.StringLicensedTo0LicenseID1, (object)modelInfo.LicenseeName, (object)modelInfo.LicenseId);
					CoverPageWriter.WriteCoverPage(builder, printOptions, lHS, rHS, modelInfo.FileName);

					WordPdfReportGeneratorCore.ResetPageNumbering(builder, printOptions);

					if (firstImage)
						Renderer.Write(Strings.StringScreenshots, StyleIdentifier.Heading1, bookmarkName: option.BookmarkName);

					Renderer.Write(child.Image.Title, StyleIdentifier.Heading2, bookmarkName: child.BookmarkName);
					AppendImageTable(renderer.Builder, child.Image, firstImage);
				}
			}
		}

		/// <summary>
		/// Builds a one-column outer table sized to the printable area minus a footer allowance.
		/// Example for the first image on a 595 x 842 page with 50-point margins: free space is 495
		/// x 647, and the bound change is max((int)64.7, 20) = 64. The image bound is then 431 x
		/// 523, the image row is exactly 587 high and the info row exactly 60.
		/// </summary>
		public static void AppendImageTable(DocumentBuilder builder, ReporterImageData image, bool pageOneBlockCreation)
		{
			PageSetup pageSetup = builder.PageSetup;
			int footerHeight = pageOneBlockCreation ? 95 : 75;
			Size freeSpace = new Size(pageSetup.PageWidth - pageSetup.LeftMargin - pageSetup.RightMargin, pageSetup.PageHeight - pageSetup.TopMargin - pageSetup.BottomMargin - footerHeight);

			Table table = builder.StartTable();

			Cell imageCell = builder.InsertCell();
			imageCell.CellFormat.PreferredWidth = PreferredWidth.FromPercent(100);
			CellFormatting.SetPadding(imageCell, 0d);
			CellFormatting.SetCellFormat(imageCell, DocumentStyles.DefaultBorderWidth, DocumentStyles.DefaultBorderWidth, DocumentStyles.DefaultBorderWidth, DocumentStyles.DefaultBorderWidth);
			imageCell.CellFormat.Borders.Color = BorderColor;
			imageCell.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

			// Shrinks the image bound by a tenth of the larger free dimension, with 20 as the
			// minimum.
			int imageBoundChange = Math.Max((int)(0.1 * Math.Max(freeSpace.Width, freeSpace.Height)), 20);
			Size availableImageSize = new Size(freeSpace.Width - imageBoundChange, freeSpace.Height - Height - imageBoundChange);
			byte[] newByteImage = image.GenerateImage(availableImageSize);
			ShowImageByte(newByteImage, availableImageSize, builder);

			Row row1 = builder.EndRow();
			// With exact heights, the two rows add up to the free height: the image row takes the
			// free height minus Height, and the info row takes Height.
			row1.RowFormat.Height = freeSpace.Height - Height;
			row1.RowFormat.HeightRule = HeightRule.Exactly;

			Cell tableCell = builder.InsertCell();
			tableCell.CellFormat.PreferredWidth = PreferredWidth.FromPercent(80);
			tableCell.CellFormat.Borders.Color = Color.Empty;
			CellFormatting.SetCellFormat(tableCell, DocumentStyles.DefaultBorderWidth, 0d, 0d, DocumentStyles.DefaultBorderWidth);
			tableCell.CellFormat.Borders.Color = BorderColor;

			CreateTable(builder, image, freeSpace);

			Row row2 = builder.EndRow();
			row2.RowFormat.Height = Height;
			row2.RowFormat.HeightRule = HeightRule.Exactly;

			table.PreferredWidth = PreferredWidth.FromPoints(freeSpace.Width);
			table.AllowAutoFit = false;
			builder.EndTable();
			table.SetShading(TextureIndex.TextureNone, System.Drawing.Color.White, System.Drawing.Color.White);
		}

		/// <summary>
		/// Nested table of two rows and three columns: label, value and origin indicator. The
		/// indicator cell starts a vertical merge in the first row, and the merge-previous cell of
		/// the second row continues it, so the indicator spans 15 + 47 points.
		/// </summary>
		private static void CreateTable(DocumentBuilder builder, ReporterImageData image, Size freeSpace)
		{
			var table = builder.StartTable();

			//▫--------	Project
			Cell cell00 = CreateCell1(ref builder);
			builder.InsertHtml("Project:", true);
			Cell cell01 = CreateCell2(ref builder, freeSpace);
			// A null project writes an empty line. Otherwise the text is shortened with
			// TruncateWithEllipsis at 33.
			builder.Writeln(image.Project?.TruncateWithEllipsis(33) ?? string.Empty);

			//▫--------	OriginIndicatorData
			Cell cell02 = builder.InsertCell();
			cell02.CellFormat.PreferredWidth = PreferredWidth.FromPoints(Height);
			CellFormatting.SetPadding(cell02, 0d);
			cell02.CellFormat.Borders.Color = Color.Empty;
			CellFormatting.SetCellFormat(cell02, 0d, 0d, DocumentStyles.DefaultBorderWidth, DocumentStyles.DefaultBorderWidth);
			cell02.CellFormat.Borders.Color = BorderColor;
			cell02.CellFormat.VerticalMerge = CellMerge.First;
			cell02.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
			ShowImageByte(image.OriginIndicatorData, new Size(50, 50), builder);

			Row row0 = builder.EndRow();
			row0.RowFormat.Height = 15;
			row0.RowFormat.HeightRule = (HeightRule.Exactly);
			//▫--------	Diagram
			Cell cell10 = CreateCell1(ref builder);
			CellFormatting.SetPadding(cell10, 5d, 5d, 5d, 5d);
			builder.InsertHtml("Diagram:", true);
			Cell cell11 = CreateCell2(ref builder, freeSpace);
			CellFormatting.SetPadding(cell11, 5d, 5d, 5d, 5d);
			// Splitting on CR and LF with empty entries removed drops blank lines and CRLF pairs,
			// so each non-empty line becomes its own paragraph. A null diagram leaves the cell
			// empty.
			var multiline = image.Diagram?.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			if (multiline != null)
			{
				for (int i = 0; i < multiline.Length; i++)
				{
					string line = multiline[i];

					builder.Writeln(line);
					builder.ParagraphFormat.LineSpacing = 20;
					builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
				}
			}


			builder.InsertCell().CellFormat.VerticalMerge = CellMerge.Previous;
			Row row1 = builder.EndRow();
			row1.RowFormat.Height = 47;
			row1.RowFormat.HeightRule = HeightRule.Exactly;

			//▫-------- Table's finishing touch
			table.PreferredWidth = PreferredWidth.FromPoints(freeSpace.Width);
			builder.EndTable();
			table.SetShading(TextureIndex.TextureNone, System.Drawing.Color.White, System.Drawing.Color.White);
			table.ClearBorders();
		}

		/// <summary>
		/// A null byte array inserts nothing, not even the paragraph break. Otherwise the image is
		/// decoded and scaled by DesktopSizeHelper.Fit against the bound. It is inserted inline and
		/// centred, then followed by a paragraph break so later content starts a new paragraph.
		/// </summary>
		private static void ShowImageByte(byte[] byteImage, Size imageSize, DocumentBuilder builder)
		{
			if (byteImage == null)
				return;
			var img = System.Drawing.Image.FromStream(new MemoryStream(byteImage));
			var actualSize = DesktopSizeHelper.Fit(imageSize, new Size(img.Width, img.Height));

			Shape shape = builder.InsertImage(img, actualSize.Width, actualSize.Height);
			builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
			shape.WrapType = WrapType.Inline;
			shape.AspectRatioLocked = true;
			shape.AllowOverlap = false;
			// Set the Shape to Center Horizontally within the page.
			shape.HorizontalAlignment = HorizontalAlignment.Center;
			// Set the Shape to Center Vertically within the page.
			shape.VerticalAlignment = VerticalAlignment.Center;
			builder.InsertBreak(BreakType.ParagraphBreak);

		}

		#region CreateInfoTable

		#region Constants, Fields, Types, Delegates, Events

		private static readonly System.Drawing.Color BorderColor = System.Drawing.Color.Black;

		#endregion

		#region Methods

		/// <summary>
		/// Creates the 55-point label cell. It also sets the builder's vertical and paragraph
		/// alignment, which carry over to the content written after it.
		/// </summary>
		private static Cell CreateCell1(ref DocumentBuilder builder)
		{
			Cell cell = builder.InsertCell();
			cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(55);
			CellFormatting.SetPadding(cell, 5d, 5d, 5d, 5d);
			cell.CellFormat.Borders.Color = Color.Empty;
			CellFormatting.SetCellFormat(cell, DocumentStyles.DefaultBorderWidth, 0d, 0d, DocumentStyles.DefaultBorderWidth);
			cell.CellFormat.Borders.Color = BorderColor;
			builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;
			builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
			return cell;
		}

		private static Cell CreateCell2(ref DocumentBuilder builder, Size freeSpace)
		{
			Cell cell = builder.InsertCell();
			// The value column takes what remains after the 55-point label column and the
			// Height-wide indicator column, e.g. 495 − 55 − 60 = 380.
			cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(freeSpace.Width - 55 - Height);
			CellFormatting.SetPadding(cell, 5d, 5d, 5d, 5d);
			cell.CellFormat.Borders.Color = Color.Empty;
			CellFormatting.SetCellFormat(cell, 0d, 0d, 0d, DocumentStyles.DefaultBorderWidth);
			cell.CellFormat.Borders.Color = BorderColor;
			builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;
			builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
			return cell;
		}

		#endregion

		#endregion

		#endregion
	}
}
