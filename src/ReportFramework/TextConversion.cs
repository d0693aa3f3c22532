using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Pagination
{
    /// <summary>
    /// Walks report text marked up with sup, sub and br tags and entities, and hands each run of
    /// text, with the tag it sits in, to the derived converter.
    /// </summary>
    public abstract class TextConverterBase
    {
        private static readonly Regex tagPattern = new Regex(@"^</?\s*(sup|sub|br|b|i|u)\s*/?>$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>Converts the text and returns the converter's result.</summary>
        protected string Strip(string text)
        {
            IDictionary<string, string> entities = GetEntityMap() ?? new Dictionary<string, string>();
            string currentTag = null;
            var run = new StringBuilder();
            string source = text ?? string.Empty;
            int i = 0;
            while (i < source.Length)
            {
                if (source[i] == '<')
                {
                    int end = source.IndexOf('>', i);
                    if (end > i && tagPattern.IsMatch(source.Substring(i, end - i + 1)))
                    {
                        Flush(currentTag, run, entities);
                        Match m = tagPattern.Match(source.Substring(i, end - i + 1));
                        string name = m.Groups[1].Value.ToLowerInvariant();
                        bool closing = source[i + 1] == '/';
                        if (name == "br")
                        {
                            AppendToken(currentTag, " ");
                        }
                        else
                        {
                            currentTag = closing ? null : name;
                        }
                        i = end + 1;
                        continue;
                    }
                }
                run.Append(source[i]);
                i++;
            }
            Flush(currentTag, run, entities);
            return GetResult();
        }

        private void Flush(string tag, StringBuilder run, IDictionary<string, string> entities)
        {
            if (run.Length == 0)
            {
                return;
            }
            string text = run.ToString();
            foreach (KeyValuePair<string, string> entity in entities)
            {
                text = text.Replace(entity.Key, entity.Value);
            }
            run.Clear();
            AppendToken(tag, text);
        }

        /// <summary>True inside a superscript (unit power) tag.</summary>
        protected static bool IsUnitTag(string tag) => tag == "sup";

        protected static bool IsSubscriptTag(string tag) => tag == "sub";

        /// <summary>True for an empty run, which needs no power mark.</summary>
        protected static bool IsTagNumber(string text) => string.IsNullOrEmpty(text);

        // The derived converters override one of these two; the first forwards to the second.
        protected virtual void AppendToken(string currentTag, string text) => AddAlignedText(currentTag, text);

        protected virtual void AddAlignedText(string currentTag, string text)
        {
        }

        protected virtual IDictionary<string, string> GetEntityMap() => null;

        protected virtual string GetResult() => null;

        protected virtual string GetDefaultFont() => null;
    }

    /// <summary>Writes marked-up text into an Excel rich text cell.</summary>
    public abstract class RichTextDeformatter
    {
        public abstract void AppendText(ClosedXML.Excel.IXLRichText richText, string text);
    }

    /// <summary>Turns marked-up text into plain text.</summary>
    public abstract class DeformatterBase
    {
    }
}
