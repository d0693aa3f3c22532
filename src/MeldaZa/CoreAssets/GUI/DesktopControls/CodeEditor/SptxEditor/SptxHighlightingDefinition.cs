/*
 * Supplies AvalonEdit with highlighting rules: three named foreground colors, two comment spans,
 * and case-insensitive rules for numbers, True/False and the BLOCK, TABLE and END words, all built
 * once in the constructor. AddKeyWordsHighlighting later turns a caller's member names into one
 * more regex rule on the same MainRuleSet, and GetNamedRuleSet returns that set for any name.
 */
using ICSharpCode.AvalonEdit.Highlighting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Validation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
    internal sealed class SptxHighlightingDefinition : IHighlightingDefinition
    {
        /// <summary>
        /// Compiled and case-insensitive, so block, Block and BLOCK all match the word rules; the
        /// two comment spans are built without these options.
        /// </summary>
        private const RegexOptions DefaultOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;

        public SptxHighlightingDefinition()
        {
            NamedHighlightingColors = new List<HighlightingColor>
            {
                new HighlightingColor
                {
                    Foreground = new SimpleHighlightingBrush(Color.FromRgb(0, 176, 80)),
                    Name = "Comment"
                },
                new HighlightingColor
                {
                    Foreground = new SimpleHighlightingBrush(Color.FromRgb(212, 125, 255)),
                    Name = "BlockDefinition"
                },
                new HighlightingColor
                {
                    Foreground = new SimpleHighlightingBrush(Color.FromRgb(0, 152, 221)),
                    Name = "KeyWords"
                }
            };
            MainRuleSet = new HighlightingRuleSet
            {
                Name = "SptxHighlightingDefinitionRuleSet",
                Spans =
                {
                    new HighlightingSpan
                    {
                        StartExpression = new Regex("/\\*"),
                        EndExpression = new Regex("\\*/"),
                        SpanColor = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment"))
                    },
                    new HighlightingSpan
                    {
                        StartExpression = new Regex("//"),
                        EndExpression = new Regex("$"),
                        SpanColor = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Comment")),
                        SpanColorIncludesEnd = true,
                        SpanColorIncludesStart = true
                    }
                },
                Rules =
                {
                    new HighlightingRule
                    {
                        // Matches hex literals such as 0x1F and decimals such as 42, 3.5 or .5,
                        // each with an optional exponent as in 1e-3.
                        Color = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Numbers")),
                        Regex = new Regex("\\b0[xX][0-9a-fA-F]+|(\\b\\d+(\\.[0-9]+)?|\\.[0-9]+)([eE][+-]?[0-9]+)?", DefaultOptions)
                    },
                    new HighlightingRule
                    {
                        Color = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("Boolean")),
                        Regex = new Regex("\\b(?>False|True)\\b", DefaultOptions)
                    },
                    new HighlightingRule
                    {
                        Color = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("BlockDefinition")),
                        Regex = new Regex("\\b(?>BLOCK|TABLE|END)\\b", DefaultOptions)
                    }
                }
            };
        }

        public string Name => nameof(SptxHighlightingDefinition);

        public HighlightingRuleSet MainRuleSet { get; }

        public IEnumerable<HighlightingColor> NamedHighlightingColors { get; }

        public IDictionary<string, string> Properties => new Dictionary<string, string>();

        /// <summary>
        /// Joins the names into one alternation and appends it as a new KeyWords-colored rule on
        /// each call; the negative lookbehind skips a name right after BLOCK or TABLE plus non-word
        /// characters. For 7, Rate(x) and Speed the pattern is
        /// ((?&lt;!(\bBLOCK\W+|\bTABLE\W+))(\"7\"|Rate\(x\)|\bSpeed\b)).
        /// </summary>
        public void AddKeyWordsHighlighting(List<MemberName> keyWords)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("((?<!(\\bBLOCK\\W+|\\bTABLE\\W+))(");
            foreach (MemberName keyWord in keyWords)
            {
                string name = keyWord.Name;
                int result;
                // Numeric names match only inside double quotes, so a bare 7 in the text is not
                // taken for this keyword.
                if (int.TryParse(name, out result))
                {
                    stringBuilder.Append("\\\"" + name + "\\\"|");
                }
                else
                {
                    // Parentheses are escaped and no \b anchors are added, since \b after a
                    // closing parenthesis would demand a following word character.
                    if (name.Contains('('))
                    {
                        string str = name.Replace("(", "\\(").Replace(")", "\\)");
                        stringBuilder.Append(str + "|");
                        continue;
                    }
                    stringBuilder.Append("\\b" + name + "\\b|");
                }
            }
            // Drops the last | left by the loop and closes the two groups opened above.
            string pattern = stringBuilder.ToString().TrimEnd('|') + "))";
            MainRuleSet.Rules.Add(new HighlightingRule
            {
                Color = NamedHighlightingColors.FirstOrDefault(x => x.Name.Equals("KeyWords")),
                Regex = new Regex(pattern, DefaultOptions)
            });
        }

        /// <summary>
        /// A name not in the list yields null.
        /// </summary>
        public HighlightingColor GetNamedColor(string name) => NamedHighlightingColors.FirstOrDefault(x => x.Name.EqualsOrdinal(name));

        /// <summary>
        /// The name is not used; every call returns MainRuleSet.
        /// </summary>
        public HighlightingRuleSet GetNamedRuleSet(string name) => MainRuleSet;
    }
}
