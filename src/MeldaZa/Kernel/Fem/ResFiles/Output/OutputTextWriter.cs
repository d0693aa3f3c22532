/*
 * Builds text output as a list of entries, formatting values into left-aligned columns at least 15
 * characters wide. Write methods format their arguments through FormatArguments and FormatValue
 * and append the result with AddLine, and GetText concatenates all entries without adding
 * separators. Values reaching FormatValue through WriteValues are already strings, so there they
 * are only padded, while FormatArguments called directly or through WriteJoined also applies the
 * numeric and boolean formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
    public sealed class OutputTextWriter
    {
        /// <summary>
        /// Minimum column width; shorter formatted values are padded with spaces to this width.
        /// </summary>
        public static int ArgumentMinWidth => 15;
        public static int IndentationWidth => ArgumentMinWidth;
        #region Public functions.

        public string GetText()
        {
            // Entries are joined with an empty separator, so line breaks appear only where the
            // entries contain them.
            return string.Join("", Text.ToArray());
        }

        #endregion

        #region Private/internal functions.

        #region Properties.

        /// <summary>
        /// Exposes the live list, so entries callers add to it appear in GetText.
        /// </summary>
        public List<string> Text => _lines;

        #endregion

        #region Output Functions.

        readonly List<string> _lines = new List<string>();

        #endregion

        #region Helpers.

        private string FormatComment(string comment)
        {
            return $"# {comment}";
        }

        public void WriteComment(string comment)
        {
            string line = FormatComment(comment);
            AddLine(line);
        }

        public void WriteSectionHeader(string title)
        {
            AddLine("");
            // Pads the title with dashes to 40 characters: Nodes gives "# Nodes " followed by 35
            // dashes. A title longer than 40 characters makes the count negative and the string
            // constructor throws ArgumentOutOfRangeException.
            WriteComment(title + " " + new string('-', 40 - title.Length));
        }
        #endregion

        private static string FormatValue(object value)
        {
            string text;
            // A non-string enumerable such as an array is flattened: each item is formatted and
            // padded on its own and the pieces are concatenated. Strings are excluded here so they
            // are not split into chars.
            if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
            {
                if (value is System.Collections.IEnumerable enumerable)
                {
                    text = "";
                    foreach (object item in enumerable)
                    {
                        text += FormatValue(item);
                    }
                    return text;
                }
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Int32:
                    text = ((int)value).ToString();
                    break;
                case TypeCode.String:
                    text = (string)value;
                    break;
                case TypeCode.Double:
                    {
                        // At least one and at most eight decimals: 3 gives 3.0 and 2.5 gives 2.5.
                        // Longer than 15 characters switches to exponent form, so
                        // 1234567.123456789 (16 characters) becomes 1.2345671e6; the current
                        // culture sets the decimal separator.
                        text = ((double)value).ToString("0.0#######");
                        if (text.Length > 15)
                        {
                            text = ((double)value).ToString("0.0######e-0");
                        }
                        break;
                    }
                case TypeCode.Single:
                    {
                        text = ((float)value).ToString("0.0#######");
                        if (text.Length > 15)
                        {
                            text = ((float)value).ToString("0.0######e-0");
                        }
                        break;
                    }
                case TypeCode.Boolean:
                    // Booleans print as 1 or 0.
                    text = $"{Convert.ToInt32(value)}";
                    break;
                default:
                    text = $"{value}";
                    break;
            }
            // num is simply the text length.
            int num = text.Length + 1 - 1;
            // Texts of 15 or more characters get one trailing space unless they already end in
            // one, keeping adjacent values apart; shorter texts, including an empty one, are
            // padded to exactly 15, so abc becomes abc plus 12 spaces.
            if (text != "" && num >= ArgumentMinWidth && text[num - 1] != ' ')
            {
                text += " ";
            }
            else if (num < ArgumentMinWidth)
            {
                text += new string(' ', ArgumentMinWidth - num);
            }
            return text;
        }

        public static string FormatArguments(params object[] args)
        {
            // Nulls are dropped before formatting, so they take no column.
            object[] values = (from item in args
                               where item != null
                               select item).ToArray();
            string[] array = new string[values.Count()];
            for (int i = 0; i < array.Count(); i++)
            {
                array[i] = FormatValue(values[i]);
            }
            return string.Join("", array);
        }

        string FormatArgumentsOrEmpty(params object[] args)
        {
            return FormatArguments(args) ?? "";
        }

        public void WriteValues(params object[] values)
        {
            // Nulls are dropped and every value is converted with ToString, so FormatValue
            // receives only strings and just pads them; a double 2.5 is written as its default
            // ToString text, not through the 0.0####### format.
            object[] source = (from item in values
                where item != null
                select item).ToArray();
            var arg = Array.ConvertAll(source, item => item.ToString());
            string text = FormatArgumentsOrEmpty(arg);
            AddLine(text);
        }

        public void WriteNamedValue(string name, int value)
        {
            WriteValues(name, value);
        }

        public void WriteNamedValue(string name, double value)
        {
            WriteValues(name, value);
        }

        public void WriteNamedValue(string name, bool value)
        {
            // Booleans are written as the int 1 or 0.
            if (value)
            {
                WriteNamedValue(name, 1);
                return;
            }
            WriteNamedValue(name, 0);
        }

        public void WriteNamedValue(string name, string value)
        {
            WriteValues(name, NormalizeString(value));
        }

        public string NormalizeString(string value)
        {
            // Returns the value unchanged.
            return value;
        }

        public void WriteJoined(params object[] values)
        {
            // Formats with the full type rules first; the joined text then passes through
            // WriteValues as one string. Example: "a" and 2.5 give "a" plus 14 spaces, then "2.5"
            // plus 12 spaces, 30 characters ending in a space, which WriteValues leaves unchanged.
            string joined = FormatArguments(values);
            WriteValues(joined);
        }

        public void AddLine(string line)
        {
            Text.Add(line);
        }

        public void AddEntry(string entry)
        {
            // Adds the entry exactly as AddLine does.
            Text.Add(entry);
        }
        #endregion
    }
}
