/*
 * Truncate trims text and shortens it to a maximum of 21 characters, cutting it and ending it with
 * an ellipsis.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace ReportHelpers
{
    internal static class TruncationExtensions
    {
        private const int DefaultMaxLength = 18 + 3;

        public static string Truncate(this string text)
        {
            return Truncate(text, DefaultMaxLength);
        }

        /// <summary>
        /// Null stays null, and whitespace-only text becomes empty after the trim. Longer text
        /// keeps its first maxLength - 3 characters (18 by default) before the ellipsis is
        /// appended. For example, a 25-character string keeps 18 characters plus the ellipsis.
        /// </summary>
        private static string Truncate(this string text, int maxLength)
        {
            text = text?.Trim();
            if (string.IsNullOrWhiteSpace(text))
            {
                return text;
            }

            if (text.Length > maxLength)
            {
                return StringExtensions.AppendEllipsis(StringExtensions.Left(text, maxLength - 3));
            }

            return text;
        }
    }
}
