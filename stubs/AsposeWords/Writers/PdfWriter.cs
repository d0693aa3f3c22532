// Stand-in for Aspose.Words: writes the document model as PDF through PDFsharp 6, with the text
// set in Debian's DejaVu Sans (regular and bold).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Aspose.Words.Writers
{
    internal sealed class PdfWriter
    {
        private sealed class Token
        {
            public string Text;
            public XFont Font;
            public XBrush Brush;
            public Shape Image;
            public string Bookmark;
            public double Width;
            public double Ascent;
            public double Descent;
            public bool EndsWithSpace;
            public bool LineBreak;
            public bool PageBreak;
        }

        private sealed class Line
        {
            public readonly List<Token> Tokens = new List<Token>();
            public double Width;
            public double Ascent;
            public double Descent;
            public bool PageBreakAfter;
            public bool Forced;
        }

        private sealed class OutlineItem
        {
            public int Level;
            public string Title;
            public PdfPage Page;
        }

        private readonly struct Mode
        {
            public Mode(bool draw, bool paginate)
            {
                Draw = draw;
                Paginate = paginate;
            }

            public bool Draw { get; }
            public bool Paginate { get; }
        }

        private static readonly object FontLock = new object();
        private static readonly Regex Words = new Regex(@"\S+\s*|\s+");

        private readonly Document _document;
        private readonly PdfSaveOptions _options;
        private readonly PdfDocument _pdf = new PdfDocument();
        private readonly XGraphics _measure;
        private readonly Dictionary<(double, bool), XFont> _fonts = new Dictionary<(double, bool), XFont>();
        private readonly List<OutlineItem> _outline = new List<OutlineItem>();
        private XGraphics _gfx;
        private PdfPage _page;
        private Section _section;
        private int _sectionIndex;
        private int _pageNumber;
        private bool _firstPageOfSection;
        private bool _inBody;
        private double _top;
        private double _bottom;
        private double _y;

        private PdfWriter(Document document, PdfSaveOptions options)
        {
            _document = document;
            _options = options;
            _measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        internal static void Write(Document document, Stream stream, PdfSaveOptions options)
        {
            EnsureFontResolver();
            var writer = new PdfWriter(document, options);
            writer.Render();
            var buffer = new MemoryStream();
            writer._pdf.Save(buffer, false);
            buffer.Position = 0;
            buffer.CopyTo(stream);
        }

        private static void EnsureFontResolver()
        {
            lock (FontLock)
            {
                if (!(GlobalFontSettings.FontResolver is DejaVuFontResolver))
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        private void Render()
        {
            _pdf.Info.Author = _document.BuiltInDocumentProperties.Author ?? string.Empty;
            _pdf.Info.Creator = _document.BuiltInDocumentProperties.NameOfApplication ?? string.Empty;
            for (_sectionIndex = 0; _sectionIndex < _document.Sections.Count; _sectionIndex++)
            {
                _section = _document.Sections[_sectionIndex];
                if (_section.PageSetup.RestartPageNumbering || _sectionIndex == 0)
                    _pageNumber = _section.PageSetup.PageStartingNumber - 1;
                _firstPageOfSection = true;
                NewPage();
                _firstPageOfSection = false;
                _inBody = true;
                PageSetup ps = _section.PageSetup;
                Blocks(_section.Body, ps.LeftMargin, ps.PageWidth - ps.LeftMargin - ps.RightMargin, new Mode(true, true));
                _inBody = false;
            }
            _gfx?.Dispose();
            WriteOutline();
        }

        private void NewPage()
        {
            PageSetup ps = _section.PageSetup;
            _gfx?.Dispose();
            _page = _pdf.AddPage();
            _page.Width = XUnit.FromPoint(ps.PageWidth);
            _page.Height = XUnit.FromPoint(ps.PageHeight);
            _gfx = XGraphics.FromPdfPage(_page);
            _pageNumber++;
            // Only the first-page and primary headers and footers are looked up. Aspose.Words also
            // uses even-page headers and footers when odd and even pages differ, but they are
            // never chosen here.
            bool first = _firstPageOfSection && ps.DifferentFirstPageHeaderFooter;
            bool wasBody = _inBody;
            _inBody = false;
            double width = ps.PageWidth - ps.LeftMargin - ps.RightMargin;

            _top = ps.TopMargin;
            HeaderFooter header = FindHeaderFooter(first ? HeaderFooterType.HeaderFirst : HeaderFooterType.HeaderPrimary);
            if (header != null)
            {
                // Header and footer distances are read from PageSetup itself, so every section
                // uses the same ones. In Aspose.Words, each section's PageSetup carries its own.
                _y = PageSetup.HeaderDistance;
                Blocks(header.Blocks, ps.LeftMargin, width, new Mode(true, false));
                _top = Math.Max(_top, _y + 6);
            }

            _bottom = ps.PageHeight - ps.BottomMargin;
            HeaderFooter footer = FindHeaderFooter(first ? HeaderFooterType.FooterFirst : HeaderFooterType.FooterPrimary);
            if (footer != null)
            {
                double height = Measure(footer.Blocks, width);
                _y = ps.PageHeight - PageSetup.FooterDistance - height;
                Blocks(footer.Blocks, ps.LeftMargin, width, new Mode(true, false));
                _bottom = Math.Min(_bottom, ps.PageHeight - PageSetup.FooterDistance - height - 6);
            }

            _inBody = wasBody;
            _y = _top;
        }

        /// <summary>A section without its own header or footer of a type uses the previous section's.</summary>
        private HeaderFooter FindHeaderFooter(HeaderFooterType type)
        {
            for (int i = _sectionIndex; i >= 0; i--)
                if (_document.Sections[i].HeadersFooters.TryGetValue(type, out HeaderFooter hf))
                    return hf;
            return null;
        }

        private double Measure(List<object> blocks, double width)
        {
            double saved = _y;
            _y = 0;
            Blocks(blocks, 0, width, new Mode(false, false));
            double height = _y;
            _y = saved;
            return height;
        }

        private void Blocks(List<object> blocks, double x, double width, Mode mode)
        {
            foreach (object block in blocks)
            {
                if (block is Paragraph p)
                    Paragraph(p, x, width, mode);
                else if (block is Table t)
                    Table(t, x, width, mode);
            }
        }

        // ---- paragraphs ----

        private void Paragraph(Paragraph p, double x, double width, Mode mode)
        {
            ParagraphFormat pf = p.ParagraphFormat;
            int level = pf.HeadingLevel;
            // Space around paragraphs comes only from fixed heading amounts: 10 points before
            // unless at the top of the body, and 4 after. The paragraph's own space before and
            // after, which Aspose.Words applies, is not read.
            if (level > 0 && mode.Paginate && _y > _top + 0.01)
                _y += 10;
            // Lines are broken against the full width passed in. Paragraph indents, which
            // Aspose.Words subtracts from that width, are not read.
            List<Line> lines = BuildLines(p, width, level);
            if (level > 0 && mode.Draw && _inBody && mode.Paginate && _options.OutlineOptions.HeadingsOutlineLevels >= level)
            {
                string title = string.Concat(p.Inlines.OfType<TextRun>().Select(r => r.Text)).Trim();
                if (title.Length > 0)
                {
                    double h0 = lines.Count > 0 ? LineHeight(lines[0], pf) : 0;
                    if (_y + h0 > _bottom && _y > _top + 0.01)
                        NewPage();
                    _outline.Add(new OutlineItem { Level = level, Title = title, Page = _page });
                }
            }
            for (int i = 0; i < lines.Count; i++)
            {
                Line line = lines[i];
                double height = LineHeight(line, pf);
                if (mode.Paginate && _y + height > _bottom && _y > _top + 0.01)
                    NewPage();
                if (mode.Draw)
                    DrawLine(line, x, width, height, pf, i == lines.Count - 1 || line.Forced, mode);
                _y += height;
                if (line.PageBreakAfter && mode.Paginate)
                    NewPage();
            }
            if (level > 0)
                _y += 4;
        }

        private double LineHeight(Line line, ParagraphFormat pf)
        {
            double natural = line.Ascent + line.Descent;
            if (pf.LineSpacingRule == LineSpacingRule.Exactly)
                return line.Tokens.Any(t => t.Image != null) ? Math.Max(natural, pf.LineSpacing) : pf.LineSpacing;
            // Every rule other than Exactly, AtLeast included, is taken as a multiple where 12
            // means single spacing. Aspose.Words treats AtLeast as a minimum line height in
            // points.
            return natural * Math.Max(pf.LineSpacing, 1) / 12.0;
        }

        private List<Line> BuildLines(Paragraph p, double width, int level)
        {
            var tokens = new List<Token>();
            foreach (object inline in p.Inlines)
            {
                switch (inline)
                {
                    case TextRun run:
                        AddText(tokens, run.Text, run.Font, level);
                        break;
                    case Field field:
                        AddText(tokens, field.IsPage ? _pageNumber.ToString(CultureInfo.InvariantCulture) : field.Result, field.Font, level);
                        break;
                    case Shape shape:
                        tokens.Add(ImageToken(shape, width));
                        break;
                    case BreakRun br:
                        tokens.Add(new Token { LineBreak = true, PageBreak = br.Type == BreakType.PageBreak });
                        break;
                    case BookmarkMark mark when mark.IsStart:
                        tokens.Add(new Token { Bookmark = mark.Name });
                        break;
                }
            }

            var lines = new List<Line>();
            var line = new Line();
            foreach (Token t in tokens)
            {
                if (t.LineBreak)
                {
                    line.Forced = true;
                    line.PageBreakAfter = t.PageBreak;
                    lines.Add(line);
                    line = new Line();
                    continue;
                }
                double trimmed = line.Width;
                if (line.Tokens.Count > 0 && line.Tokens[line.Tokens.Count - 1].EndsWithSpace)
                    trimmed -= SpaceWidth(line.Tokens[line.Tokens.Count - 1]);
                if (line.Tokens.Any(k => k.Width > 0) && t.Width > 0 && line.Width + t.Width - (t.EndsWithSpace ? SpaceWidth(t) : 0) > width + 0.01)
                {
                    line.Width = trimmed;
                    lines.Add(line);
                    line = new Line();
                    if (t.Text != null && t.Text.Trim().Length == 0)
                        continue;
                }
                line.Tokens.Add(t);
                line.Width += t.Width;
                line.Ascent = Math.Max(line.Ascent, t.Ascent);
                line.Descent = Math.Max(line.Descent, t.Descent);
            }
            lines.Add(line);

            XFont markFont = FontFor(p.MarkFont, level);
            foreach (Line l in lines)
            {
                if (l.Ascent <= 0)
                {
                    l.Ascent = Ascent(markFont);
                    l.Descent = Descent(markFont);
                }
            }
            return lines;
        }

        private void AddText(List<Token> tokens, string text, Font font, int level)
        {
            if (string.IsNullOrEmpty(text))
                return;
            XFont xf = FontFor(font, level);
            XBrush brush = new XSolidBrush(font.Color.IsEmpty ? XColors.Black : XColor.FromArgb(font.Color.A, font.Color.R, font.Color.G, font.Color.B));
            text = new string(text.Select(ch => ch == '\t' ? ' ' : ch).Where(ch => ch >= ' ').ToArray());
            foreach (Match m in Words.Matches(text))
            {
                tokens.Add(new Token
                {
                    Text = m.Value,
                    Font = xf,
                    Brush = brush,
                    Width = _measure.MeasureString(m.Value, xf).Width,
                    Ascent = Ascent(xf),
                    Descent = Descent(xf),
                    EndsWithSpace = char.IsWhiteSpace(m.Value[m.Value.Length - 1]),
                });
            }
        }

        private static Token ImageToken(Shape shape, double width)
        {
            double w = shape.Width > 0 ? shape.Width : shape.PixelWidth * 0.75;
            double h = shape.Height > 0 ? shape.Height : shape.PixelHeight * 0.75;
            if (w > width && width > 0)
            {
                h *= width / w;
                w = width;
            }
            return new Token { Image = shape, Width = w, Ascent = h };
        }

        private double SpaceWidth(Token t)
        {
            if (t.Text == null)
                return 0;
            string trimmed = t.Text.TrimEnd();
            return trimmed.Length == t.Text.Length ? 0 : t.Width - _measure.MeasureString(trimmed, t.Font).Width;
        }

        private void DrawLine(Line line, double x, double width, double height, ParagraphFormat pf, bool last, Mode mode)
        {
            double extra = Math.Max(0, width - line.Width);
            double offset = pf.Alignment switch
            {
                ParagraphAlignment.Center => extra / 2,
                ParagraphAlignment.Right => extra,
                _ => 0,
            };
            double gap = 0;
            if (pf.Alignment == ParagraphAlignment.Justify && !last)
            {
                int gaps = line.Tokens.Take(line.Tokens.Count - 1).Count(t => t.EndsWithSpace);
                if (gaps > 0)
                    gap = extra / gaps;
            }
            double natural = line.Ascent + line.Descent;
            double baseline = _y + line.Ascent * (natural > 0 ? Math.Min(1, height / natural) : 1);
            double cx = x + offset;
            for (int i = 0; i < line.Tokens.Count; i++)
            {
                Token t = line.Tokens[i];
                if (t.Image != null)
                {
                    using var ms = new MemoryStream(t.Image.Png);
                    using XImage image = XImage.FromStream(ms);
                    _gfx.DrawImage(image, cx, baseline - t.Ascent, t.Width, t.Ascent);
                }
                else if (t.Text != null && t.Text.Trim().Length > 0)
                {
                    _gfx.DrawString(t.Text.TrimEnd(), t.Font, t.Brush, cx, baseline);
                }
                else if (t.Bookmark != null && _inBody && mode.Paginate)
                {
                    AddBookmarkOutline(t.Bookmark);
                }
                cx += t.Width;
                if (t.EndsWithSpace && i < line.Tokens.Count - 1)
                    cx += gap;
            }
        }

        private void AddBookmarkOutline(string name)
        {
            int level = _options.OutlineOptions.DefaultBookmarksOutlineLevel;
            if (level > 0 && !name.StartsWith("_", StringComparison.Ordinal))
                _outline.Add(new OutlineItem { Level = level, Title = name, Page = _page });
        }

        private XFont FontFor(Font font, int headingLevel)
        {
            double size = font.Size > 0 ? font.Size : Font.DefaultSize;
            bool bold = font.Bold;
            // Headings are forced to bold and raised to fixed minimum sizes by level, rather than
            // taken from their styles as in Aspose.Words.
            if (headingLevel > 0)
            {
                bold = true;
                size = Math.Max(size, new[] { 16.0, 14.0, 13.0, 12.0 }[headingLevel - 1]);
            }
            if (!_fonts.TryGetValue((size, bold), out XFont xf))
            {
                xf = new XFont(DejaVuFontResolver.Family, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular, XPdfFontOptions.UnicodeDefault);
                _fonts.Add((size, bold), xf);
            }
            return xf;
        }

        private static double Ascent(XFont f) => f.Size * f.Metrics.Ascent / f.Metrics.UnitsPerEm;

        private static double Descent(XFont f) => f.Size * (f.Metrics.Descent + Math.Max(0, f.Metrics.Leading)) / f.Metrics.UnitsPerEm;

        // ---- tables ----

        private void Table(Table table, double x, double width, Mode mode)
        {
            double available = Math.Max(1, width - table.LeftIndent);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                Row row = table.Rows[r];
                if (row.Cells.Count == 0)
                    continue;
                double[] widths = TableGeometry.CellWidths(table, row, available);
                double rowWidth = widths.Sum();
                double rx = table.Alignment == TableAlignment.Center ? x + (width - rowWidth) / 2 : x + table.LeftIndent;
                List<(Cell cell, double x, double w)> spans = Spans(row, widths, rx);

                double content = 0;
                foreach (var (cell, _, w) in spans)
                {
                    if (cell.CellFormat.VerticalMerge == CellMerge.Previous)
                        continue;
                    CellFormat cf = cell.CellFormat;
                    content = Math.Max(content, cf.TopPadding + Measure(cell.Blocks, Math.Max(1, w - cf.LeftPadding - cf.RightPadding)) + cf.BottomPadding);
                }
                double height = row.RowFormat.HeightRule switch
                {
                    HeightRule.Exactly => row.RowFormat.Height,
                    HeightRule.AtLeast => Math.Max(row.RowFormat.Height, content),
                    _ => content,
                };

                // A row moves whole to the next page and is never split, so a row taller than the
                // body area overruns it. Aspose.Words can break a row across pages when the row
                // allows it.
                if (mode.Paginate && _y + height > _bottom && _y > _top + 0.01)
                    NewPage();

                if (mode.Draw)
                {
                    Row next = r + 1 < table.Rows.Count ? table.Rows[r + 1] : null;
                    List<(Cell cell, double x, double w)> nextSpans = next == null || next.Cells.Count == 0
                        ? new List<(Cell, double, double)>()
                        : Spans(next, TableGeometry.CellWidths(table, next, available),
                            table.Alignment == TableAlignment.Center ? x + (width - TableGeometry.CellWidths(table, next, available).Sum()) / 2 : x + table.LeftIndent);
                    foreach (var (cell, cx, w) in spans)
                    {
                        bool continuesBelow = nextSpans.Any(s => Math.Abs(s.x - cx) < 0.5 && s.cell.CellFormat.VerticalMerge == CellMerge.Previous);
                        DrawCell(table, cell, cx, w, height, continuesBelow, mode);
                    }
                }
                _y += height;
            }
        }

        /// <summary>Cells merged horizontally (First + Previous ...) draw as one span.</summary>
        private static List<(Cell cell, double x, double w)> Spans(Row row, double[] widths, double x)
        {
            var spans = new List<(Cell cell, double x, double w)>();
            for (int i = 0; i < row.Cells.Count; i++)
            {
                Cell cell = row.Cells[i];
                if (cell.CellFormat.HorizontalMerge == CellMerge.Previous && spans.Count > 0)
                {
                    var last = spans[spans.Count - 1];
                    spans[spans.Count - 1] = (last.cell, last.x, last.w + widths[i]);
                }
                else
                {
                    spans.Add((cell, x, widths[i]));
                }
                x += widths[i];
            }
            return spans;
        }

        private void DrawCell(Table table, Cell cell, double x, double w, double height, bool continuesBelow, Mode mode)
        {
            CellFormat cf = cell.CellFormat;
            System.Drawing.Color fill = !cf.Shading.BackgroundPatternColor.IsEmpty ? cf.Shading.BackgroundPatternColor : table.ShadingColor;
            if (!fill.IsEmpty && fill.A > 0)
                _gfx.DrawRectangle(new XSolidBrush(XColor.FromArgb(fill.A, fill.R, fill.G, fill.B)), x, _y, w, height);

            bool startsMerge = cf.VerticalMerge != CellMerge.Previous;
            if (startsMerge)
            {
                double innerWidth = Math.Max(1, w - cf.LeftPadding - cf.RightPadding);
                double contentHeight = Measure(cell.Blocks, innerWidth);
                double top = _y + cf.TopPadding;
                if (cf.VerticalAlignment == CellVerticalAlignment.Center)
                    top = _y + Math.Max(cf.TopPadding, (height - contentHeight) / 2);
                double saved = _y;
                _gfx.Save();
                _gfx.IntersectClip(new XRect(x, _y, w, height));
                _y = top;
                Blocks(cell.Blocks, x + cf.LeftPadding, innerWidth, new Mode(true, false));
                _gfx.Restore();
                _y = saved;
            }

            DrawBorder(cf.Borders.Left, table.Borders.Left, x, _y, x, _y + height);
            DrawBorder(cf.Borders.Right, table.Borders.Right, x + w, _y, x + w, _y + height);
            if (startsMerge)
                DrawBorder(cf.Borders.Top, table.Borders.Top, x, _y, x + w, _y);
            if (!continuesBelow)
                DrawBorder(cf.Borders.Bottom, table.Borders.Bottom, x, _y + height, x + w, _y + height);
        }

        private void DrawBorder(Border cellSide, Border tableSide, double x1, double y1, double x2, double y2)
        {
            Border b = cellSide.IsSet ? cellSide : tableSide;
            if (b.LineStyle == LineStyle.None || b.LineWidth <= 0)
                return;
            System.Drawing.Color c = !cellSide.Color.IsEmpty ? cellSide.Color : b.Color;
            XColor color = c.IsEmpty ? XColors.Black : XColor.FromArgb(c.A, c.R, c.G, c.B);
            _gfx.DrawLine(new XPen(color, b.LineWidth), x1, y1, x2, y2);
        }

        // ---- outline ----

        private void WriteOutline()
        {
            var open = new List<(int level, PdfOutline outline)>();
            foreach (OutlineItem item in _outline)
            {
                while (open.Count > 0 && open[open.Count - 1].level >= item.Level)
                    open.RemoveAt(open.Count - 1);
                PdfOutlineCollection parent = open.Count > 0 ? open[open.Count - 1].outline.Outlines : _pdf.Outlines;
                PdfOutline outline = parent.Add(item.Title, item.Page, true);
                open.Add((item.Level, outline));
            }
        }
    }

    /// <summary>Every family resolves to DejaVu Sans; bold to DejaVu Sans Bold.</summary>
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        internal const string Family = "DejaVu Sans";

        /// <summary>
        /// The family name and the italic flag are ignored, so all text comes out in DejaVu Sans
        /// regular or bold. Aspose.Words renders each run in its own font, substituting only when
        /// that font is missing, and keeps italics.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            => new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");

        public byte[] GetFont(string faceName)
            => File.ReadAllBytes(Path.Combine(Fonts.FontSettings.FontsFolder, faceName + ".ttf"));
    }
}
