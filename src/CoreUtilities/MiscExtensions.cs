using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CoreUtilities
{
    internal static class MiscExtensions
    {
        /// <summary>
        /// Swaps the specified val a.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        public static void Swap<T>(ref T a, ref T b)
        {
            T c = a;
            a = b;
            b = c;
        }

        /// <summary>
        /// Converts a string separated with a '; ' or ', ' into a list of doubles cleanly.
        /// </summary>
        /// <param name="values">A string of values to convert to a double.</param>
        /// <param name="output">The converted list of doubles.</param>
        /// <returns><c>true</c> of all values were able to be converted, otherwise <c>false</c>.</returns>
        public static bool TryParseDoubles(this string values, out List<double> output)
        {
            output = new List<double>();
            // Null, empty or whitespace-only input counts as success with an empty list.
            if (string.IsNullOrWhiteSpace(values))
            {
                return true;
            }

            // When the culture uses a decimal comma, values are separated by ";" so that "1,5;2,5"
            // parses as 1.5 and 2.5; otherwise "," separates them, as in "1.5, 2.5".
            string seperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," ? ";" : ",";
            
            // Empty entries are dropped, so ",," or a trailing separator adds nothing, but an
            // entry of spaces alone fails to parse.
            foreach (string s in values.Split(new[] { seperator }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Parsing uses the current culture, matching the choice of separator; a single bad
                // entry discards the whole list and sets output to null.
                if (!double.TryParse(s.Trim(), out double value))
                {
                    output = null;
                    return false;
                }

                output.Add(value);
            }

            return true;

        }
    }
}
