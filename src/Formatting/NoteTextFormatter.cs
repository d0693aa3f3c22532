/*
 * Turns note text into plain text with all "Note:" / "Notes:" labels taken out. The deformatter
 * runs first, so labels that only appear after formatting is removed are stripped too.
 */
using System;
using System.Text.RegularExpressions;
using TextReportInternals;

namespace Formatting
{
    static class NoteTextFormatter
    {
        public static string StripNoteLabels(Deformatter deformatter, String text)
        {
            if (deformatter == null)
            {
                throw new ArgumentNullException("deformatter");
            }

            // Null, empty or whitespace-only text comes back unchanged and untrimmed, and the
            // deformatter is never called for it.
            if (String.IsNullOrWhiteSpace(text))
            {
                return text;
            }

            text = deformatter.Format(text);

            // "Notes" is tried before "Note", so "NOTES:  see table" becomes "see table" and not
            // "s: see table". The match can occur anywhere, even at the end of a longer word.
            return Regex.Replace(text, @"(Notes|Note):\s*", String.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).Trim();
        }
    }
}
