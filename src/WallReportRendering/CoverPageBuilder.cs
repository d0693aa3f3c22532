namespace WallReportRendering
{
    using ReportHelpers;

    using System.Drawing;
    using System.IO;
    using Aspose.Words;
    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf;
    using Size = MeldaZa.CoreAssets.Infrastructure.Data.Size;

    internal sealed class CoverPageBuilder : ReportFramework.WordPdf.IReportRenderer
    {
        private readonly WallReportSource _source;
        private int _diagramsCounter;
        private readonly Color _lineColor = Color.Black;

        public CoverPageBuilder(WallReportSource definition) : base(definition)
        {
            _source = definition;
        }

        public int DiagramsCounter
        {
            set { _diagramsCounter = value; }
            get { return _diagramsCounter; }
        }

        protected MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel Model
        {
            get { return _source.Model; }
        }

        public override void RenderCover()
        {
            // Saved so that the font size and colour changes made below can be undone by PopFont
            // once the cover is finished.
            Builder.PushFont();

            WriteTitleBlock();
            WriteCoverImage();
            WriteDisclaimerFooter();

            // Clearing row and paragraph formatting drops the center and justify alignment set
            // while writing the cover before the next section starts.
            Builder.RowFormat.ClearFormatting();
            Builder.ParagraphFormat.ClearFormatting();
            Builder.PopFont();
        }

        protected override void RenderContent()
        {
        }

        private void WriteTitleBlock()
        {
            Builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            WriteEmptyLines(7);

            // Both bookmarks sit at the same spot, so the combined cover-and-contents entry and
            // the cover entry both lead to this page.
            BookmarkPage(_source.Options.CoverContents.BookmarkName, " ");
            BookmarkPage(_source.Options.Cover.BookmarkName, " ");

            Builder.InsertImage(MeldaZa.CoreAssets.GUI.SharedResources.Graphics.Wall.Reporter.WallReporterGraphics.WallLogo, 195.85, 65.25);

            WriteEmptyLines(1);

            Builder.Font.Size = _source.PrintOptions.FontInfo.ContentFontSize;
            Builder.Font.Color = _lineColor;

            InsertHorizontalLine(_lineColor);

            WriteEmptyLines(1);
            WriteParagraph(Model.GeneralInfo.ProductAndVersion, StyleIdentifier.Normal, null, null, null);
            WriteParagraph(
                "A Computer Program for Analysis and Design of Reinforced Concrete, Precast, and Tilt-up Walls",
                StyleIdentifier.Normal, ParagraphAlignment.Center, null, null);
            WriteParagraph(WallGlobalInfo.Copyright, StyleIdentifier.Normal, ParagraphAlignment.Center, null, null);
            WriteParagraph(MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization.StringAllRightsReserved,
                StyleIdentifier.Normal, ParagraphAlignment.Center, null, null);
            WriteEmptyLines(1);

            InsertHorizontalLine(_lineColor);
        }

        private void WriteCoverImage()
        {
            PageSetup ps = Builder.PageSetup;

            // Usable box is the page width minus the side margins, by the page height minus the
            // top and bottom margins and a reserved 72 for the header and 288 for the footer, all
            // scaled by 0.78. For example, a 612 by 792 page with 72 margins gives 468 by 288,
            // scaled to about 365 by 225.
            double width = ps.PageWidth - ps.LeftMargin - ps.RightMargin;
            const int headerHeight = 72;
            const int footerHeight = 288;
            double height = ps.PageHeight - ps.TopMargin - ps.BottomMargin - headerHeight - footerHeight;

            const double scale = .78;
            width *= scale;
            height *= scale;

            Size size = new Size(width, height);

            byte[] pic = Model.CoverPageImage.GenerateImage(size);
            // When no image is generated, the cover gets neither a picture nor the eight spacer
            // lines.
            if (pic == null)
            {
                return;
            }

            WriteEmptyLines(8);
            Image img = Image.FromStream(new MemoryStream(pic));
            // The inserted size comes from DesktopSizeHelper.Fit, applied to the box and to the
            // image's pixel size.
            Size picSize = DesktopSizeHelper.Fit(size, new Size(img.Width, img.Height));

            Aspose.Words.Drawing.Shape s = Builder.InsertImage(img, picSize.Width, picSize.Height);

            Builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            // Inline wrap with a locked aspect ratio keeps the picture in the text flow of the
            // centered paragraph.
            s.WrapType = Aspose.Words.Drawing.WrapType.Inline;
            s.AspectRatioLocked = true;
            s.AllowOverlap = false;
            s.HorizontalAlignment = Aspose.Words.Drawing.HorizontalAlignment.Center;
            s.VerticalAlignment = Aspose.Words.Drawing.VerticalAlignment.Center;

            Builder.InsertBreak(BreakType.ParagraphBreak);
        }

        private void WriteDisclaimerFooter()
        {
            // The first-page footer shows on the cover only when the section uses a different
            // first page, which WallPagedReportGenerator turns on when the cover is included.
            Builder.MoveToHeaderFooter(HeaderFooterType.FooterFirst);

            Builder.ParagraphFormat.Alignment = ParagraphAlignment.Justify;
            Builder.Font.Size = 7;

            // Right alignment replaces the justify set just above, so the logo, 0.79 by 0.19
            // inches converted to points, sits at the right edge. The disclaimer paragraph sets
            // justify again itself.
            Builder.ParagraphFormat.Alignment = ParagraphAlignment.Right;
            Builder.InsertImage(MeldaZa.CoreAssets.GUI.SharedResources.Graphics.Wall.Reporter.WallReporterGraphics.MeldaZaLogo,
                ConvertUtil.InchToPoint(0.79), ConvertUtil.InchToPoint(0.19));
            Builder.Writeln();
            InsertHorizontalLine(_lineColor);

            var gi = Model.GeneralInfo;
            string licenseeStated = "Licensee stated above acknowledges that MELDAZA (SP) is not and cannot be responsible for either the accuracy or adequacy of the material supplied as input for processing by the bridaTix computer program. Furthermore, MELDAZA neither makes any warranty expressed nor implied with respect to the correctness of the output prepared by the bridaTix program. Although MELDAZA has endeavored to produce bridaTix error free the program is not and cannot be certified infallible. The final and only responsibility for analysis, design and engineering documents is the licensee's. Accordingly, MELDAZA disclaims all responsibility in contract, negligence or other tort for any analysis, design or engineering documents prepared in connection with the use of the bridaTix program. ";
            // The disclaimer runs straight into the localized licensee sentence built from the
            // licensee name and ID.
            string para = licenseeStated + string.Format(MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization.StringLicensedTo0LicenseID1,
                gi.LicenseeName, gi.LicenseId);
            WriteParagraph(para, StyleIdentifier.Normal, ParagraphAlignment.Justify, null, null);
            // Returns the builder from the footer to the body; without this, content rendered
            // after the cover would land in the footer.
            Builder.MoveToDocumentEnd();
        }
    }
}
