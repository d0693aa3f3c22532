/*
 * Scans a TextDocument line by line, pairing each TABLE or BLOCK opener with the next END through
 * a stack of open items, and yields folding regions plus a tree of openers. UpdateRegions is the
 * entry point: it rebuilds Regions from CreateNewRegions and passes the tree roots out, while
 * CreateNewRegions also refills HeadSptxItems with items closed directly inside the block named
 * rootBlockName, or that block itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Core;
using Validation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
    internal sealed class SptxRegionStrategy
    {
        public List<SptxRegionStartStackItem> HeadSptxItems { get; } = new List<SptxRegionStartStackItem>();
        public List<RegionInfo> Regions { get; } = new List<RegionInfo>();
        private const string TableStartToken = "TABLE";
        private const string BlockStartToken = "BLOCK";
        private const string EndToken = "END";
        private readonly string rootBlockName;

        public SptxRegionStrategy(string rootBlockName)
        {
            this.rootBlockName = rootBlockName;
        }

        public void UpdateRegions(TextDocument document, out List<SptxRegionStartStackItem> codeTreeItems)
        {
            this.Regions.Clear();
            this.Regions.AddRange((IEnumerable<RegionInfo>) this.CreateNewRegions(document, out codeTreeItems));
            // Regions are produced as each END closes them, inner ones first; sorting restores
            // document order, e.g. for BLOCK A / BLOCK B / END / END, B is found before A but A
            // comes first.
            this.Regions.Sort((Comparison<RegionInfo>) ((a, b) => a.Folding.StartOffset.CompareTo(b.Folding.StartOffset)));
        }

        private void HandleNewItem(Stack<SptxRegionStartStackItem> stack, List<SptxRegionStartStackItem> roots, SptxRegionStartStackItem newItem)
        {
            // A new item becomes a child of the innermost open item, or a root when nothing is
            // open.
            if (stack.Any<SptxRegionStartStackItem>())
                stack.Peek().Children.Add(newItem);
            else
                roots.Add(newItem);
        }

        private static bool StartsWithToken(string text, string token)
        {
            // The token must end the text or be followed by a character that is neither letter,
            // digit nor underscore: TABLE Rates and END; match, TABLES and END_1 do not.
            return text.StartsWithIgnoreCase(token) && (text.Length == token.Length || !char.IsLetterOrDigit(text[token.Length]) && text[token.Length] != '_');
        }

        private List<RegionInfo> CreateNewRegions(TextDocument document, out List<SptxRegionStartStackItem> codeTreeItems)
        {
            this.HeadSptxItems.Clear();
            List<RegionInfo> newRegions = new List<RegionInfo>();
            codeTreeItems = new List<SptxRegionStartStackItem>();
            Stack<SptxRegionStartStackItem> stackedSptxItems = new Stack<SptxRegionStartStackItem>();
            // offset holds the line number of a TABLE's first header line and flag whether it was
            // found; num is the start offset of the latest ordinary line.
            int offset = 0;
            bool foundNamedBlock = false;
            bool flag = false;
            int num = 0;
            int lineNumber1 = 0;
            while (lineNumber1 < document.LineCount)
            {
                DocumentLine line;
                if (document.TryGetLineByNumber(lineNumber1 + 1, out line))
                {
                    string input = document.GetText((ISegment) line);
                    string text = input.TrimStart(Array.Empty<char>());
                    if (StartsWithToken(text, TableStartToken))
                    {
                        // Name is the rest of the trimmed line, e.g. "  TABLE  Rates " gives
                        // Rates; the item's offset points at the token after leading whitespace.
                        string name = text.Substring(TableStartToken.Length).Trim();
                        int startTokenLength = input.TakeWhile<char>(new Func<char, bool>(char.IsWhiteSpace)).Count<char>();
                        SptxRegionStartStackItem newItem = new SptxRegionStartStackItem(line.Offset + startTokenLength, TableStartToken, name, line.LineNumber);
                        this.HandleNewItem(stackedSptxItems, codeTreeItems, newItem);
                        stackedSptxItems.Push(newItem);
                        // Only TABLE arms header detection; BLOCK leaves foundNamedBlock
                        // unchanged.
                        foundNamedBlock = true;
                    }
                    else if (StartsWithToken(text, BlockStartToken))
                    {
                        string name = text.Substring(BlockStartToken.Length).Trim();
                        int startTokenLength = input.TakeWhile<char>(new Func<char, bool>(char.IsWhiteSpace)).Count<char>();
                        SptxRegionStartStackItem newItem = new SptxRegionStartStackItem(line.Offset + startTokenLength, BlockStartToken, name, line.LineNumber);
                        this.HandleNewItem(stackedSptxItems, codeTreeItems, newItem);
                        stackedSptxItems.Push(newItem);
                    }
                    else if (StartsWithToken(text, EndToken) && stackedSptxItems.Count > 0)
                    {
                        SptxRegionStartStackItem startedSptxItem = stackedSptxItems.Pop();
                        // With root Main in BLOCK Main / TABLE T / END / END, the first END pops T
                        // with only Main left, and the second pops Main itself, so both are added.
                        if (stackedSptxItems.Count == 1 && stackedSptxItems.Peek().Name.EqualsIgnoreCase(this.rootBlockName) || stackedSptxItems.Count == 0 && startedSptxItem.Name.EqualsIgnoreCase(this.rootBlockName))
                            this.HeadSptxItems.Add(startedSptxItem);
                        // A fold needs an ordinary line (blank and comment lines count) or an
                        // adjacent END to have set num past the opener, or END on the line right
                        // after the opener.
                        if (startedSptxItem.Offset < num || startedSptxItem.LineNumber + 1 == line.LineNumber)
                        {
                            NewFolding newFolding = new NewFolding(startedSptxItem.Offset, line.EndOffset);
                            newFolding.Name = startedSptxItem.Name;
                            newRegions.Add(new RegionInfo()
                            {
                                Folding = newFolding,
                                TokenName = startedSptxItem.TokenName,
                                Name = startedSptxItem.Name,
                                StartLineNumber = startedSptxItem.LineNumber,
                                EndLineNumber = line.LineNumber,
                                HeaderLineNumber = flag ? offset : -1
                            });
                        }
                        // Without this, A in BLOCK A / BLOCK B / END / END would get no fold, as
                        // no ordinary line follows its opener.
                        if (startedSptxItem.LineNumber + 1 == line.LineNumber)
                            num = line.Offset;
                        // Any END clears header tracking, so a header is attached only to the
                        // first region closed after it; others get -1.
                        foundNamedBlock = false;
                        flag = false;
                    }
                    else
                    {
                        if (foundNamedBlock && !flag && !text.StartsWith("//") && !string.IsNullOrWhiteSpace(text))
                        {
                            offset = line.LineNumber;
                            flag = true;
                        }
                        num = line.Offset;
                    }
                }
                checked { ++lineNumber1; }
            }
            return newRegions;
        }

        /// <summary>
        /// Offset is the document offset of the opener's token and LineNumber its 1-based line;
        /// items never closed stay in the tree without a region.
        /// </summary>
        public sealed class SptxRegionStartStackItem
        {
            public SptxRegionStartStackItem(int offset, string tokenName, string name, int lineNumber)
            {
                this.Offset = offset;
                this.TokenName = tokenName;
                this.Name = name;
                this.LineNumber = lineNumber;
            }

            public int Offset { get; }

            public string TokenName { get; }

            public string Name { get; }

            public int LineNumber { get; }

            public List<SptxRegionStartStackItem> Children { get; } = new List<SptxRegionStartStackItem>();
        }

        /// <summary>
        /// Equality compares TokenName and Name through EqualsIgnoreCase plus the three line
        /// numbers, not Folding.
        /// </summary>
        public sealed class RegionInfo : IEquatable<RegionInfo>
        {
            public NewFolding Folding { get; set; }

            public string TokenName { get; set; }

            public string Name { get; set; }

            public int StartLineNumber { get; set; }

            public int EndLineNumber { get; set; }

            public int HeaderLineNumber { get; set; }

            public bool Equals(RegionInfo other)
            {
                bool flag;
                if (other == null)
                    flag = false;
                else if ((object) this == (object) other)
                    flag = true;
                else
                    flag = this.TokenName.EqualsIgnoreCase(other.TokenName) && this.Name.EqualsIgnoreCase(other.Name) && this.StartLineNumber == other.StartLineNumber && this.EndLineNumber == other.EndLineNumber && this.HeaderLineNumber == other.HeaderLineNumber;
                return flag;
            }

            public override bool Equals(object obj)
            {
                bool flag;
                if (obj == null)
                    flag = false;
                else if ((object) this == obj)
                    flag = true;
                else if (obj.GetType() != this.GetType())
                    flag = false;
                else
                    flag = this.Equals((RegionInfo) obj);
                return flag;
            }

            public override int GetHashCode()
            {
                int hashCode1;
                if (this.Folding == null)
                    hashCode1 = 0;
                else
                    hashCode1 = this.Folding.GetHashCode();
                // Mixes Folding, TokenName, Name and the line numbers by repeated multiply-by-397
                // and XOR; null members add 0.
                int hashCode2 = (this.TokenName != null ? this.TokenName.GetHashCode() : 0) ^ hashCode1 * 397;
                string name = this.Name;
                return (((hashCode2 * 397 ^ (name != null ? name.GetHashCode() : 0)) * 397 ^ this.StartLineNumber) * 397 ^ this.EndLineNumber) * 397 ^ this.HeaderLineNumber;
            }
        }
    }
}
