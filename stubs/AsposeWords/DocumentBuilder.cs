// Stand-in for Aspose.Words: DocumentBuilder, the cursor that writes into the document model.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Aspose.Words.Bookmarks;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public sealed class DocumentBuilder
    {
        private sealed class TableState
        {
            public Table Table;
            public Row Row;
            public Cell Cell;
            public List<object> OuterBlocks;
        }

        private readonly Stack<TableState> _tables = new Stack<TableState>();
        private readonly Stack<Font> _fonts = new Stack<Font>();
        private List<object> _blocks;
        private Paragraph _paragraph;

        public DocumentBuilder()
        {
            Document = new Document();
            CurrentSection = Document.Sections[0];
            _blocks = CurrentSection.Body;
        }

        public Document Document { get; }

        public Section CurrentSection { get; private set; }

        public PageSetup PageSetup => CurrentSection.PageSetup;

        public Font Font { get; private set; } = new Font();

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public CellFormat CellFormat { get; } = new CellFormat();

        public RowFormat RowFormat { get; } = new RowFormat();

        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            string[] parts = text.Replace("\r\n", "\r").Replace('\n', '\r').Split('\r');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    EndParagraph();
                if (parts[i].Length > 0)
                    Current().Inlines.Add(new TextRun { Text = parts[i], Font = Font.Clone() });
            }
        }

        public void Writeln(string text)
        {
            Write(text);
            EndParagraph();
        }

        public void Writeln() => EndParagraph();

        public void InsertBreak(BreakType breakType)
        {
            if (breakType == BreakType.ParagraphBreak)
            {
                EndParagraph();
                return;
            }
            Current().Inlines.Add(new BreakRun { Type = breakType });
            if (breakType == BreakType.PageBreak)
                EndParagraph();
        }

        public Shape InsertImage(Image image, double width, double height)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            using var png = new MemoryStream();
            image.Save(png, ImageFormat.Png);
            return AddShape(new Shape(png.ToArray(), image.Width, image.Height, width, height));
        }

        public Shape InsertImage(byte[] imageBytes, double width, double height)
        {
            if (imageBytes == null) throw new ArgumentNullException(nameof(imageBytes));
            return AddShape(ImageData.ToShape(imageBytes, width, height));
        }

        public Shape InsertImage(Stream stream, double width, double height)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return InsertImage(copy.ToArray(), width, height);
        }

        /// <summary>
        /// Writes the text of simple HTML: b/strong set bold, br breaks the line, p/div end a
        /// paragraph, other tags are dropped and entities decoded.
        /// </summary>
        public void InsertHtml(string html, bool useBuilderFormatting)
        {
            if (string.IsNullOrEmpty(html))
                return;
            Font saved = Font;
            Font = useBuilderFormatting ? saved.Clone() : new Font();
            try
            {
                foreach (Match m in Regex.Matches(html, @"<(/?)\s*([a-zA-Z0-9]+)[^>]*>|[^<]+|<"))
                {
                    if (!m.Groups[2].Success)
                    {
                        Write(WebUtility.HtmlDecode(Regex.Replace(m.Value, @"\s+", " ")));
                        continue;
                    }
                    bool closing = m.Groups[1].Value == "/";
                    // Tags other than these, such as i, table or li, are dropped with their
                    // formatting, unlike Aspose.Words, which imports them.
                    switch (m.Groups[2].Value.ToLowerInvariant())
                    {
                        case "b":
                        case "strong":
                            Font.Bold = !closing || (useBuilderFormatting && saved.Bold);
                            break;
                        case "br":
                            InsertBreak(BreakType.LineBreak);
                            break;
                        case "p":
                        case "div":
                            if (closing) EndParagraph();
                            break;
                    }
                }
            }
            finally
            {
                Font = saved;
            }
        }

        /// <summary>
        /// Without a value the result stays empty here, except for SEQ and PAGE, whereas
        /// Aspose.Words updates the inserted field to compute its result.
        /// </summary>
        public Field InsertField(string fieldCode) => InsertField(fieldCode, null);

        /// <summary>PAGE shows the page number; SEQ name counts on in document order.</summary>
        public Field InsertField(string fieldCode, string fieldValue)
        {
            if (fieldCode == null) throw new ArgumentNullException(nameof(fieldCode));
            string result = fieldValue;
            string[] words = fieldCode.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 1 && words[0].Equals("SEQ", StringComparison.OrdinalIgnoreCase))
            {
                Document.SequenceCounters.TryGetValue(words[1], out int n);
                Document.SequenceCounters[words[1]] = ++n;
                result = n.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            var field = new Field(fieldCode, result, Font.Clone());
            Current().Inlines.Add(field);
            return field;
        }

        /// <summary>
        /// Returns a fresh Bookmark, as EndBookmark does; Aspose.Words returns the BookmarkStart or
        /// BookmarkEnd node it inserted.
        /// </summary>
        public Bookmark StartBookmark(string bookmarkName)
        {
            Current().Inlines.Add(new BookmarkMark { Name = bookmarkName, IsStart = true });
            return new Bookmark(bookmarkName);
        }

        public Bookmark EndBookmark(string bookmarkName)
        {
            Current().Inlines.Add(new BookmarkMark { Name = bookmarkName, IsStart = false });
            return new Bookmark(bookmarkName);
        }

        /// <summary>
        /// The cursor lands at the end of the header or footer here, whereas Aspose.Words moves it
        /// to the beginning.
        /// </summary>
        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            LeaveStory();
            _blocks = CurrentSection.GetOrAddHeaderFooter(headerFooterType).Blocks;
            Reopen();
        }

        /// <summary>Moves to the end of the main text of the given section.</summary>
        public void MoveToSection(int sectionIndex)
        {
            // Aspose.Words moves to the beginning of the section's body instead, so text written
            // after this call lands elsewhere than it would there.
            LeaveStory();
            CurrentSection = Document.Sections[sectionIndex];
            _blocks = CurrentSection.Body;
            Reopen();
        }

        public void MoveToDocumentEnd() => MoveToSection(Document.Sections.Count - 1);

        public void PushFont() => _fonts.Push(Font.Clone());

        public void PopFont()
        {
            if (_fonts.Count > 0)
                Font = _fonts.Pop();
        }

        public Table StartTable()
        {
            EndOpenParagraph();
            var table = new Table();
            _blocks.Add(table);
            _tables.Push(new TableState { Table = table, OuterBlocks = _blocks });
            return table;
        }

        public Cell InsertCell()
        {
            if (_tables.Count == 0)
                throw new InvalidOperationException("InsertCell needs StartTable first.");
            TableState state = _tables.Peek();
            CloseCell(state);
            if (state.Row == null)
            {
                state.Row = new Row();
                RowFormat.CopyTo(state.Row.RowFormat);
                RowFormat.Linked = state.Row.RowFormat;
                state.Table.Rows.Add(state.Row);
            }
            var cell = new Cell();
            CellFormat.CopyTo(cell.CellFormat);
            CellFormat.Linked = cell.CellFormat;
            state.Row.Cells.Add(cell);
            state.Cell = cell;
            _blocks = cell.Blocks;
            return cell;
        }

        public Row EndRow()
        {
            if (_tables.Count == 0)
                throw new InvalidOperationException("EndRow needs StartTable first.");
            TableState state = _tables.Peek();
            CloseCell(state);
            Row row = state.Row;
            state.Row = null;
            RowFormat.Linked = null;
            _blocks = state.OuterBlocks;
            return row;
        }

        public Table EndTable()
        {
            if (_tables.Count == 0)
                throw new InvalidOperationException("EndTable needs StartTable first.");
            TableState state = _tables.Peek();
            if (state.Row != null)
                EndRow();
            _tables.Pop();
            _blocks = state.OuterBlocks;
            _paragraph = null;
            ParagraphFormat.Linked = null;
            if (_tables.Count > 0)
                CellFormat.Linked = _tables.Peek().Cell?.CellFormat;
            return state.Table;
        }

        private void CloseCell(TableState state)
        {
            if (state.Cell == null)
                return;
            EndOpenParagraph();
            if (state.Cell.Blocks.Count == 0 || state.Cell.Blocks[state.Cell.Blocks.Count - 1] is Table)
                state.Cell.Blocks.Add(NewParagraph());
            state.Cell = null;
            CellFormat.Linked = null;
        }

        /// <summary>The paragraph the builder writes into, started when needed.</summary>
        private Paragraph Current()
        {
            if (_paragraph == null)
            {
                _paragraph = NewParagraph();
                _blocks.Add(_paragraph);
                ParagraphFormat.Linked = _paragraph.ParagraphFormat;
            }
            return _paragraph;
        }

        private Paragraph NewParagraph()
        {
            var p = new Paragraph { MarkFont = Font.Clone() };
            ParagraphFormat.CopyTo(p.ParagraphFormat);
            return p;
        }

        /// <summary>Ends the paragraph (an empty one if none is open); the next text starts a new one.</summary>
        private void EndParagraph()
        {
            Paragraph p = Current();
            p.MarkFont = Font.Clone();
            p.Ended = true;
            _paragraph = null;
            ParagraphFormat.Linked = null;
        }

        private void EndOpenParagraph()
        {
            if (_paragraph != null)
                EndParagraph();
        }

        private void LeaveStory()
        {
            _tables.Clear();
            CellFormat.Linked = null;
            RowFormat.Linked = null;
            _paragraph = null;
            ParagraphFormat.Linked = null;
        }

        /// <summary>
        /// Continues in the last paragraph of the story unless a paragraph break ended it: the
        /// cursor stands at the story's end.
        /// </summary>
        private void Reopen()
        {
            _paragraph = _blocks.Count > 0 && _blocks[_blocks.Count - 1] is Paragraph { Ended: false } last ? last : null;
            ParagraphFormat.Linked = _paragraph?.ParagraphFormat;
            if (_paragraph != null)
                _paragraph.ParagraphFormat.CopyTo(ParagraphFormat);
        }

        private Shape AddShape(Shape shape)
        {
            Current().Inlines.Add(shape);
            return shape;
        }
    }
}
