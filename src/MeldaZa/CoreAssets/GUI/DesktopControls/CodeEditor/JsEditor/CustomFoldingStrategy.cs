/*
 * Builds the fold ranges for an AvalonEdit document from two independent scans, then passes them
 * to the folding manager. One scan pairs braces character by character with a stack. The other
 * pairs "// #region" and "// #endregion" comment lines with a stack. Each scan keeps a span only
 * when its start lies before the latest line start it has seen, so single-line pairs are skipped.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Core;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    public sealed class CustomFoldingStrategy
    {
        private const string RegionStartToken = "// #region";
        private const string RegionEndToken = "// #endregion";
        private const char OpeningBrace = '{';
        private const char ClosingBrace = '}';

        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            var newFoldings = CreateNewBraceFoldings(document);
            newFoldings.AddRange(CreateNewRegionFoldings(document));

            // Each scan emits a fold when its pair closes, so inner folds come before outer ones;
            // sorting by start offset gives the manager the order it expects.
            newFoldings.Sort(new Comparison<NewFolding>((a, b) => a.StartOffset.CompareTo(b.StartOffset)));

            // An offset of -1 tells the manager there is no parse error, so every fold is applied.
            manager.UpdateFoldings(newFoldings, firstErrorOffset: -1);
        }

        private List<NewFolding> CreateNewRegionFoldings(TextDocument document)
        {
            var newFoldings = new List<NewFolding>();

            var startOffsets = new Stack<RegionStartStackItem>();
            // Offset of the most recent line that is neither a start marker nor an end marker.
            int lastNewLineOffset = 0;
            for (int i = 0; i < document.LineCount; i++)
            {
                // Document line numbers are 1-based while the loop index is 0-based.
                if (document.TryGetLineByNumber(i + 1, out var line))
                {
                    var currentText = document.GetText(line).TrimStart();

                    if (currentText.StartsWith(RegionStartToken, StringComparison.Ordinal))
                    {
                        // The text after the marker becomes the fold title and may be empty.
                        var name = currentText.Substring(RegionStartToken.Length).Trim();
                        startOffsets.Push(new RegionStartStackItem(line.Offset, name));
                    }
                    else if (currentText.StartsWith(RegionEndToken, StringComparison.Ordinal) && startOffsets.Count > 0)
                    {
                        var regionStartStackItem = startOffsets.Pop();
                        
                        // The fold is kept only if an ordinary line appeared after the start
                        // marker; a marker pair with nothing between them is dropped.
                        if (regionStartStackItem.Offset < lastNewLineOffset)
                        {
                            // The fold ends at the end of the marker line, not counting its line
                            // break.
                            newFoldings.Add(new NewFolding(regionStartStackItem.Offset, line.EndOffset) { Name = regionStartStackItem.Name });
                        }
                    }
                    else
                    {
                        lastNewLineOffset = line.Offset;
                    }
                }
            }
            
            return newFoldings;
        }

        private List<NewFolding> CreateNewBraceFoldings(ITextSource document)
        {
            var newFoldings = new List<NewFolding>();

            var startOffsets = new Stack<int>();
            var lastNewLineOffset = 0;
            for (int i = 0; i < document.TextLength; i++)
            {
                char c = document.GetCharAt(i);
                if (c == OpeningBrace)
                {
                    startOffsets.Push(i);
                }
                else if (c == ClosingBrace && startOffsets.Count > 0)
                {
                    int startOffset = startOffsets.Pop();

                    // For "{\n}", the newline at 1 sets lastNewLineOffset to 2, and 0 < 2 gives
                    // fold (0, 3); for "{}", 0 < 0 fails, so no fold is made.
                    if (startOffset < lastNewLineOffset)
                    {
                        newFoldings.Add(new NewFolding(startOffset, i+1));
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    lastNewLineOffset = i + 1;
                }
            }

            return newFoldings;
        }

        /// <summary>
        /// Pairs a region start offset with its title until the matching end marker pops it.
        /// </summary>
        private struct RegionStartStackItem
        {
            public RegionStartStackItem(int offset, string name)
            {
                Offset = offset;
                Name = name;
            }

            public int Offset { get; }
            public string Name { get; }
        }
    }
}
