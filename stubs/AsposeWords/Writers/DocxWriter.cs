// Stand-in for Aspose.Words: writes the document model as WordprocessingML (.docx) through
// DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Writers
{
    internal sealed class DocxWriter
    {
        private readonly Document _document;
        private readonly Dictionary<string, int> _bookmarkIds = new Dictionary<string, int>();
        private uint _drawingId;
        private OpenXmlPart _part;

        private DocxWriter(Document document)
        {
            _document = document;
        }

        internal static void Write(Document document, Stream stream)
        {
            var buffer = new MemoryStream();
            using (var package = WordprocessingDocument.Create(buffer, WordprocessingDocumentType.Document, true))
                new DocxWriter(document).WritePackage(package);
            buffer.Position = 0;
            buffer.CopyTo(stream);
        }

        private void WritePackage(WordprocessingDocument package)
        {
            package.PackageProperties.Creator = _document.BuiltInDocumentProperties.Author;
            ExtendedFilePropertiesPart extended = package.AddExtendedFilePropertiesPart();
            extended.Properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties(
                new DocumentFormat.OpenXml.ExtendedProperties.Application(_document.BuiltInDocumentProperties.NameOfApplication ?? string.Empty));

            MainDocumentPart main = package.AddMainDocumentPart();
            main.Document = new W.Document(new W.Body());
            StyleDefinitionsPart styles = main.AddNewPart<StyleDefinitionsPart>();
            styles.Styles = Styles();

            W.Body body = main.Document.Body;
            for (int s = 0; s < _document.Sections.Count; s++)
            {
                Section section = _document.Sections[s];
                double textWidth = section.PageSetup.PageWidth - section.PageSetup.LeftMargin - section.PageSetup.RightMargin;
                _part = main;
                foreach (OpenXmlElement e in Blocks(section.Body, textWidth))
                    body.Append(e);
                W.SectionProperties sectPr = SectionProperties(main, section, textWidth);
                if (s == _document.Sections.Count - 1)
                {
                    body.Append(sectPr);
                }
                else
                {
                    var last = body.LastChild as W.Paragraph;
                    if (last == null || last.ParagraphProperties?.SectionProperties != null)
                    {
                        last = new W.Paragraph();
                        body.Append(last);
                    }
                    (last.ParagraphProperties ??= new W.ParagraphProperties()).Append(sectPr);
                }
            }
            main.Document.Save();
        }

        private W.SectionProperties SectionProperties(MainDocumentPart main, Section section, double textWidth)
        {
            PageSetup ps = section.PageSetup;
            var sectPr = new W.SectionProperties();
            foreach (var pair in section.HeadersFooters.OrderBy(p => p.Key))
            {
                bool first = pair.Key == HeaderFooterType.HeaderFirst || pair.Key == HeaderFooterType.FooterFirst;
                var type = first ? W.HeaderFooterValues.First : W.HeaderFooterValues.Default;
                if (pair.Key == HeaderFooterType.HeaderPrimary || pair.Key == HeaderFooterType.HeaderFirst)
                {
                    HeaderPart part = main.AddNewPart<HeaderPart>();
                    _part = part;
                    part.Header = new W.Header(Blocks(pair.Value.Blocks, textWidth, true));
                    sectPr.Append(new W.HeaderReference { Type = type, Id = main.GetIdOfPart(part) });
                }
                else
                {
                    FooterPart part = main.AddNewPart<FooterPart>();
                    _part = part;
                    part.Footer = new W.Footer(Blocks(pair.Value.Blocks, textWidth, true));
                    sectPr.Append(new W.FooterReference { Type = type, Id = main.GetIdOfPart(part) });
                }
            }
            _part = main;
            sectPr.Append(new W.PageSize
            {
                Width = Twips(ps.PageWidth),
                Height = Twips(ps.PageHeight),
                Orient = ps.Orientation == Orientation.Landscape ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait,
            });
            sectPr.Append(new W.PageMargin
            {
                Top = (int)Twips(ps.TopMargin),
                Bottom = (int)Twips(ps.BottomMargin),
                Left = Twips(ps.LeftMargin),
                Right = Twips(ps.RightMargin),
                Header = Twips(PageSetup.HeaderDistance),
                Footer = Twips(PageSetup.FooterDistance),
                Gutter = 0U,
            });
            if (ps.RestartPageNumbering)
                sectPr.Append(new W.PageNumberType { Start = ps.PageStartingNumber });
            if (ps.DifferentFirstPageHeaderFooter)
                sectPr.Append(new W.TitlePage());
            return sectPr;
        }

        private List<OpenXmlElement> Blocks(List<object> blocks, double width, bool needsParagraph = false)
        {
            var list = new List<OpenXmlElement>();
            foreach (object block in blocks)
            {
                if (block is Paragraph p)
                    list.Add(Paragraph(p));
                else if (block is Table t)
                    list.Add(Table(t, width));
            }
            if (needsParagraph && (list.Count == 0 || list[list.Count - 1] is W.Table))
                list.Add(new W.Paragraph());
            return list;
        }

        private W.Paragraph Paragraph(Paragraph p)
        {
            ParagraphFormat pf = p.ParagraphFormat;
            var pPr = new W.ParagraphProperties();
            if (pf.StyleIdentifier != StyleIdentifier.Normal)
                pPr.Append(new W.ParagraphStyleId { Val = pf.StyleIdentifier.ToString() });
            if (pf.LineSpacingRule == LineSpacingRule.Exactly)
                pPr.Append(new W.SpacingBetweenLines { Line = ((int)Twips(pf.LineSpacing)).ToString(CultureInfo.InvariantCulture), LineRule = W.LineSpacingRuleValues.Exact });
            else if (Math.Abs(pf.LineSpacing - 12) > 0.01)
                pPr.Append(new W.SpacingBetweenLines { Line = ((int)(pf.LineSpacing * 20)).ToString(CultureInfo.InvariantCulture), LineRule = W.LineSpacingRuleValues.Auto });
            pPr.Append(new W.Justification
            {
                Val = pf.Alignment switch
                {
                    ParagraphAlignment.Center => W.JustificationValues.Center,
                    ParagraphAlignment.Right => W.JustificationValues.Right,
                    ParagraphAlignment.Justify => W.JustificationValues.Both,
                    _ => W.JustificationValues.Left,
                },
            });
            var para = new W.Paragraph(pPr);
            foreach (object inline in p.Inlines)
            {
                switch (inline)
                {
                    case TextRun run:
                        para.Append(TextRun(run.Text, run.Font));
                        break;
                    case Field field:
                        // Fields are written as simple fields, and a PAGE field always gets the
                        // result 1 whatever result it holds. Aspose.Words writes complex fields
                        // with each field's current result.
                        para.Append(new W.SimpleField(TextRun(field.IsPage ? "1" : field.Result, field.Font)) { Instruction = " " + field.Code + " " });
                        break;
                    case Shape shape:
                        para.Append(new W.Run(Picture(shape)));
                        break;
                    case BreakRun br:
                        para.Append(new W.Run(br.Type == BreakType.PageBreak ? new W.Break { Type = W.BreakValues.Page } : new W.Break()));
                        break;
                    case BookmarkMark mark:
                        if (mark.IsStart)
                        {
                            int id = _bookmarkIds.Count;
                            _bookmarkIds[mark.Name] = id;
                            para.Append(new W.BookmarkStart { Name = mark.Name, Id = id.ToString(CultureInfo.InvariantCulture) });
                        }
                        else if (_bookmarkIds.TryGetValue(mark.Name, out int id))
                        {
                            para.Append(new W.BookmarkEnd { Id = id.ToString(CultureInfo.InvariantCulture) });
                        }
                        break;
                }
            }
            return para;
        }

        private static W.Run TextRun(string text, Font font)
        {
            var rPr = new W.RunProperties(new W.RunFonts { Ascii = font.Name, HighAnsi = font.Name, ComplexScript = font.Name });
            if (font.Bold)
                rPr.Append(new W.Bold());
            if (!font.Color.IsEmpty)
                rPr.Append(new W.Color { Val = $"{font.Color.R:X2}{font.Color.G:X2}{font.Color.B:X2}" });
            rPr.Append(new W.FontSize { Val = ((int)Math.Round(font.Size * 2)).ToString(CultureInfo.InvariantCulture) });
            // Control characters other than tab cannot stand in XML text.
            string clean = new string((text ?? string.Empty).Where(ch => ch >= ' ' || ch == '\t').ToArray());
            return new W.Run(rPr, new W.Text(clean) { Space = SpaceProcessingModeValues.Preserve });
        }

        private W.Table Table(Table table, double width)
        {
            double available = Math.Max(1, width - table.LeftIndent);
            var tblPr = new W.TableProperties();
            double? preferred = table.PreferredWidth.Resolve(available);
            tblPr.Append(preferred.HasValue
                ? new W.TableWidth { Type = W.TableWidthUnitValues.Dxa, Width = ((int)Twips(Math.Min(preferred.Value, available))).ToString(CultureInfo.InvariantCulture) }
                : new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" });
            tblPr.Append(new W.TableJustification { Val = table.Alignment == TableAlignment.Center ? W.TableRowAlignmentValues.Center : W.TableRowAlignmentValues.Left });
            if (table.LeftIndent != 0)
                tblPr.Append(new W.TableIndentation { Width = (int)Twips(table.LeftIndent), Type = W.TableWidthUnitValues.Dxa });
            tblPr.Append(new W.TableBorders(
                Edge<W.TopBorder>(table.Borders.Top), Edge<W.LeftBorder>(table.Borders.Left),
                Edge<W.BottomBorder>(table.Borders.Bottom), Edge<W.RightBorder>(table.Borders.Right),
                Edge<W.InsideHorizontalBorder>(table.Borders.Top), Edge<W.InsideVerticalBorder>(table.Borders.Left)));
            if (!table.ShadingColor.IsEmpty)
                tblPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(table.ShadingColor), Color = "auto" });
            tblPr.Append(new W.TableLayout { Type = table.AllowAutoFit ? W.TableLayoutValues.Autofit : W.TableLayoutValues.Fixed });
            var result = new W.Table(tblPr);

            Row widest = table.Rows.OrderByDescending(r => r.Cells.Count).FirstOrDefault();
            var grid = new W.TableGrid();
            if (widest != null)
                foreach (double w in TableGeometry.CellWidths(table, widest, available))
                    grid.Append(new W.GridColumn { Width = ((int)Twips(w)).ToString(CultureInfo.InvariantCulture) });
            result.Append(grid);

            foreach (Row row in table.Rows)
            {
                var trPr = new W.TableRowProperties();
                if (row.RowFormat.HeightRule != HeightRule.Auto)
                    trPr.Append(new W.TableRowHeight
                    {
                        Val = Twips(row.RowFormat.Height),
                        HeightType = row.RowFormat.HeightRule == HeightRule.Exactly ? W.HeightRuleValues.Exact : W.HeightRuleValues.AtLeast,
                    });
                if (!row.RowFormat.AllowBreakAcrossPages)
                    trPr.Append(new W.CantSplit());
                var tr = new W.TableRow(trPr);
                double[] widths = TableGeometry.CellWidths(table, row, available);
                for (int i = 0; i < row.Cells.Count; i++)
                    tr.Append(Cell(row.Cells[i], widths[i]));
                result.Append(tr);
            }
            return result;
        }

        private W.TableCell Cell(Cell cell, double width)
        {
            CellFormat cf = cell.CellFormat;
            var tcPr = new W.TableCellProperties(new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = ((int)Twips(width)).ToString(CultureInfo.InvariantCulture) });
            if (cf.HorizontalMerge != CellMerge.None)
                tcPr.Append(new W.HorizontalMerge { Val = cf.HorizontalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
            if (cf.VerticalMerge != CellMerge.None)
                tcPr.Append(new W.VerticalMerge { Val = cf.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue });
            var borders = new W.TableCellBorders();
            if (cf.Borders.Top.IsSet) borders.Append(Edge<W.TopBorder>(cf.Borders.Top));
            if (cf.Borders.Left.IsSet) borders.Append(Edge<W.LeftBorder>(cf.Borders.Left));
            if (cf.Borders.Bottom.IsSet) borders.Append(Edge<W.BottomBorder>(cf.Borders.Bottom));
            if (cf.Borders.Right.IsSet) borders.Append(Edge<W.RightBorder>(cf.Borders.Right));
            if (borders.HasChildren)
                tcPr.Append(borders);
            if (!cf.Shading.BackgroundPatternColor.IsEmpty)
                tcPr.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(cf.Shading.BackgroundPatternColor), Color = "auto" });
            if (!cf.WrapText)
                tcPr.Append(new W.NoWrap());
            tcPr.Append(new W.TableCellMargin(
                new W.TopMargin { Width = ((int)Twips(cf.TopPadding)).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa },
                new W.LeftMargin { Width = ((int)Twips(cf.LeftPadding)).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa },
                new W.BottomMargin { Width = ((int)Twips(cf.BottomPadding)).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa },
                new W.RightMargin { Width = ((int)Twips(cf.RightPadding)).ToString(CultureInfo.InvariantCulture), Type = W.TableWidthUnitValues.Dxa }));
            tcPr.Append(new W.TableCellVerticalAlignment { Val = cf.VerticalAlignment == CellVerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center : W.TableVerticalAlignmentValues.Top });
            var tc = new W.TableCell(tcPr);
            foreach (OpenXmlElement e in Blocks(cell.Blocks, Math.Max(1, width - cf.LeftPadding - cf.RightPadding), true))
                tc.Append(e);
            return tc;
        }

        private static T Edge<T>(Border border) where T : W.BorderType, new()
        {
            bool none = border.LineStyle == LineStyle.None || border.LineWidth <= 0;
            var edge = new T { Val = none ? W.BorderValues.Nil : W.BorderValues.Single };
            if (!none)
            {
                edge.Size = (uint)Math.Max(2, Math.Round(border.LineWidth * 8));
                edge.Color = border.Color.IsEmpty ? "auto" : Hex(border.Color);
                edge.Space = 0U;
            }
            return edge;
        }

        private W.Drawing Picture(Shape shape)
        {
            ImagePart image = _part switch
            {
                HeaderPart h => h.AddImagePart(ImagePartType.Png),
                FooterPart f => f.AddImagePart(ImagePartType.Png),
                _ => ((MainDocumentPart)_part).AddImagePart(ImagePartType.Png),
            };
            using (var ms = new MemoryStream(shape.Png))
                image.FeedData(ms);
            string relId = _part.GetIdOfPart(image);
            uint id = ++_drawingId;
            // When no size was given, 0.75 points per pixel assumes 96 dpi for every picture,
            // whereas Aspose.Words sizes an inserted image from the resolution stored in it.
            double wPt = shape.Width > 0 ? shape.Width : shape.PixelWidth * 0.75;
            double hPt = shape.Height > 0 ? shape.Height : shape.PixelHeight * 0.75;
            long cx = (long)(wPt * 12700), cy = (long)(hPt * 12700);
            return new W.Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = shape.AspectRatioLocked }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "image" + id + ".png" },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relId }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            {
                DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U,
            });
        }

        /// <summary>
        /// Only Normal, Heading1 to Heading4, BodyText and NoSpacing are defined. A paragraph whose
        /// StyleIdentifier names any other style refers to an id that has no definition in the
        /// styles part, while Aspose.Words writes a definition for each style the document uses.
        /// </summary>
        private static W.Styles Styles()
        {
            var styles = new W.Styles(new W.DocDefaults(
                new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(
                    new W.RunFonts { Ascii = Font.DefaultName, HighAnsi = Font.DefaultName },
                    new W.FontSize { Val = ((int)(Font.DefaultSize * 2)).ToString(CultureInfo.InvariantCulture) })),
                new W.ParagraphPropertiesDefault()));
            styles.Append(new W.Style(new W.StyleName { Val = "Normal" }, new W.PrimaryStyle())
            { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
            int[] sizes = { 32, 28, 26, 24 };
            for (int level = 1; level <= 4; level++)
            {
                styles.Append(new W.Style(
                    new W.StyleName { Val = "heading " + level },
                    new W.BasedOn { Val = "Normal" },
                    new W.NextParagraphStyle { Val = "Normal" },
                    new W.PrimaryStyle(),
                    new W.StyleParagraphProperties(new W.KeepNext(), new W.SpacingBetweenLines { Before = "200", After = "80" }, new W.OutlineLevel { Val = level - 1 }),
                    new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = sizes[level - 1].ToString(CultureInfo.InvariantCulture) }))
                { Type = W.StyleValues.Paragraph, StyleId = "Heading" + level });
            }
            styles.Append(new W.Style(new W.StyleName { Val = "Body Text" }, new W.BasedOn { Val = "Normal" })
            { Type = W.StyleValues.Paragraph, StyleId = "BodyText" });
            styles.Append(new W.Style(new W.StyleName { Val = "No Spacing" }, new W.BasedOn { Val = "Normal" },
                new W.StyleParagraphProperties(new W.SpacingBetweenLines { Before = "0", After = "0" }))
            { Type = W.StyleValues.Paragraph, StyleId = "NoSpacing" });
            return styles;
        }

        private static uint Twips(double points) => (uint)Math.Max(0, Math.Round(points * 20));

        private static string Hex(System.Drawing.Color c) => $"{c.R:X2}{c.G:X2}{c.B:X2}";
    }
}
