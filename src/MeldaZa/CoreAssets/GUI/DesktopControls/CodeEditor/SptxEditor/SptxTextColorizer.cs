/*
 * Colors member keywords in the same blue as the KeyWords highlighting color, using data pushed in
 * before rendering: SetKeywords supplies the names, SetTableCache the line numbers inside tables
 * and of table header lines. ColorizeLine skips blank lines and lines holding BLOCK, TABLE or END,
 * colors every keyword on a table header line, nothing on other table lines, and outside tables
 * only the first word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Helpers;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using Validation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
    public sealed class SptxTextColorizer : DocumentColorizingTransformer
    {
        private readonly SolidColorBrush keywordsBrush = new SolidColorBrush(Color.FromRgb(0, 152, 221));
        private readonly HashSet<string> keywords = new HashSet<string>();
        private readonly HashSet<int> tableLinesCache = new HashSet<int>();
        private readonly HashSet<int> tableHeadersCache = new HashSet<int>();
        private readonly List<string> ignoredKeywords = new List<string>()
        {
            "BLOCK",
            "TABLE",
            "END"
        };

        public void SetKeywords(IEnumerable<string> newKeywords)
        {
            this.keywords.Clear();
            // Stored upper-cased so ShouldColorizeWord can match regardless of case.
            this.keywords.AddRange<string>(newKeywords.Select<string, string>((Func<string, string>) (keyWord => keyWord.ToUpperInvariant())));
        }

        /// <summary>
        /// Both sets hold line numbers compared with DocumentLine.LineNumber, which is 1-based;
        /// each call replaces the previous contents.
        /// </summary>
        public void SetTableCache(IEnumerable<int> tableRange, IEnumerable<int> tableHeaders)
        {
            this.tableLinesCache.Clear();
            foreach (int lineNumber in tableRange)
                this.tableLinesCache.Add(lineNumber);
            this.tableHeadersCache.Clear();
            foreach (int lineNumber in tableHeaders)
                this.tableHeadersCache.Add(lineNumber);
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            int lineNumber = line.LineNumber;
            int offset = line.Offset;
            string text1 = this.CurrentContext.Document.GetText((ISegment) line);
            if (string.IsNullOrWhiteSpace(text1))
                return;
            // Split with no separators breaks on whitespace; runs of spaces yield empty entries.
            string[] strArray = text1.TrimStart(Array.Empty<char>()).Split(Array.Empty<char>());
            foreach (string str in this.ignoredKeywords)
            {
                if (strArray.ContainsIgnoreCase(str))
                    return;
            }
            if (this.tableLinesCache.Contains(lineNumber))
            {
                if (this.tableHeadersCache.Contains(lineNumber))
                {
                    foreach (string word in strArray)
                    {
                        if (this.ShouldColorizeWord(word))
                            this.ColorizeWord(offset, text1, word);
                    }
                }
            }
            else
            {
                string word = ((IEnumerable<string>) strArray).FirstOrDefault<string>();
                if (!this.ShouldColorizeWord(word))
                    return;
                this.ColorizeWord(offset, text1, word);
            }
        }

        private bool ShouldColorizeWord(string word)
        {
            // Surrounding double quotes are dropped, so "Speed" matches the keyword SPEED.
            return this.keywords.Contains(word.Trim('"').ToUpperInvariant());
        }

        private void ColorizeWord(int lineStartOffset, string lineText, string word)
        {
            // Example: for "  speed 10" at offset 100 with keyword SPEED, the word sits at index
            // 2, so offsets 102 to 107 are recolored.
            int num1 = lineText.IndexOfIgnoreCase(word);
            if (num1 < 0)
                return;
            this.ChangeLinePart(lineStartOffset + num1, lineStartOffset + num1 + word.Length, (Action<VisualLineElement>) (element => element.TextRunProperties.SetForegroundBrush((Brush) this.keywordsBrush)));
        }
    }
}
