/*
 * String helpers for the parsers: one rewrites a Superpower error text, and the other strips
 * surrounding quotes.
 */
using Superpower.Model;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;
using System;
using System.Linq;

namespace Parsing
{
    internal static class TextHelpers
    {
        /// <summary>
        /// useful Superpower error position message for Model Bridge
        /// </summary>
        /// <typeparam name="TU"></typeparam>
        /// <typeparam name="TV"></typeparam>
        /// <param name="parserResult"></param>
        /// <returns></returns>
        public static string FormatError<TU, TV>(TokenListParserResult<TU, TV> parserResult)
        {
            var errorPosition = parserResult.ToString();
            var newErrorPosition = "newline `" + Environment.NewLine + "`";


            // Replaces the newline expectation text, which embeds the platform line break, with
            // the words new line.
            return errorPosition.Replace(newErrorPosition, "new line");
        }
        public static string Unquote(string input)
        {
            input = input.Trim();
            if (input.Length >= 2)
            {
                // Drops the first and last characters whenever the first is a double quote. For
                // example, a padded abc in quotes becomes abc, while a single quote character
                // alone is returned unchanged.
                if (input.First() == '"') return input.Substring(1, input.Length - 2);
            }

            return input;
        }
    }
}
