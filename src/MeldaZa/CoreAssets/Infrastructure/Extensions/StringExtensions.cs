/*
 * Extension helpers for building and tidying display text: a family of Append methods that add a
 * punctuation suffix and optionally a space, plus truncation, wrapping, whitespace and line-break
 * normalization, bracket wrapping, searching and character replacement. Nearly all Append
 * overloads funnel into AppendWithOptionalSpace, so they share its null handling. WrapText relies
 * on FindBreakPosition to choose word boundaries. Defining CODE_ANALYSIS keeps the SuppressMessage
 * attributes, which are conditional on that symbol, in the compiled output.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
  /// <summary>
  /// Extensions for <see cref="System.String"/>.
  /// </summary>
  public static partial class StringExtensions
  {
    #region Fields
    /// <summary>
    /// Represent a regular expression to check if a <see cref="System.String"/> is in inside squared brackets, i.e: [1.2.3].
    /// </summary>
    private static readonly Regex BracketRegex = new Regex(@"^\[(.*?)\]$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

    /// <summary>
    /// Represent a set of characters that are filtered out in <see cref="ReplaceSpecialChars(string, string)"/>.
    /// </summary>
    public static HashSet<Char> SpecialCharacters = new HashSet<char> { '&', '-', '<', '\'', '"', '\\' };
    #endregion

    #region Methods
    /// <summary>Appends line separators to a string x number if times and returns it.</summary>
    /// <param name="value">The string to append to.</param>
    /// <param name="numberOfTimes">The number of line separators.</param>
    /// <returns>
    /// The string with n line separators appended.
    /// </returns>
    public static string AppendNewLines(this string value, int numberOfTimes)
    {
      // Unlike the other Append helpers, a null input throws here instead of passing through as
      // null.
      if(value == null)
      {
        throw new ArgumentNullException("value");
      }

      // A zero or negative count leaves the text unchanged; each pass appends the platform line
      // separator, so 2 on Windows adds "\r\n\r\n".
      for(int i = 0; i < numberOfTimes; i++)
      {
        value += Environment.NewLine;
      }

      return value;
    }

    public static string AppendGreaterThan(this string value)
    {
      return value.AppendGreaterThan(false);
    }

    public static string AppendGreaterThan(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(">", appendSpace);
    }

    public static string AppendLessThan(this string value)
    {
      return value.AppendLessThan(false);
    }

    public static string AppendLessThan(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("<", appendSpace);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hashtag")]
    public static string AppendAtSign(this string value)
    {
      return value.AppendAtSign(false);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hashtag")]
    public static string AppendAtSign(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("@", appendSpace);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hashtag")]
    public static string AppendHash(this string value)
    {
      return value.AppendHash(false);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hashtag")]
    public static string AppendHash(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("#", appendSpace);
    }

    public static string AppendBackslash(this string value)
    {
      return value.AppendBackslash(false);
    }

    public static string AppendBackslash(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("\\", appendSpace);
    }

    public static string AppendCloseParen(this string value)
    {
      return value.AppendCloseParen(false);
    }

    public static string AppendCloseParen(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(")", appendSpace);
    }

    public static string AppendOpenParen(this string value)
    {
      return value.AppendOpenParen(false);
    }

    public static string AppendOpenParen(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("(", appendSpace);
    }

    public static string AppendColon(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(":", appendSpace);
    }

    public static string AppendColon(this string value)
    {
      return value.AppendColon(false);
    }

    public static string AppendComma(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(",", appendSpace);
    }

    public static string AppendComma(this string value)
    {
      return value.AppendComma(false);
    }

    public static bool ContainsWithComparison(this string value, string text, StringComparison comparison)
    {
      // A null source counts as not containing anything, but a null search text still reaches
      // IndexOf, which throws ArgumentNullException.
      if(value == null)
      {
        return false;
      }

      return value.IndexOf(text, comparison) >= 0;
    }

    public static string Repeat(this string value, int count)
    {
      // Null and empty inputs are returned as they are, so a null stays null instead of becoming
      // empty.
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      String result = String.Empty;
      // A count of zero or less skips the loop and yields an empty string; "ab" with 3 yields
      // "ababab".
      for(Int32 i = 0; i < count; i++)
      {
        result += value;
      }

      return result;
    }

    public static string AppendPeriod(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(".", appendSpace);
    }

    public static string AppendPeriod(this string value)
    {
      return value.AppendPeriod(false);
    }

    public static string EnsureEndsWithPeriod(this string value)
    {
      // Null and empty strings cannot take a period here; they are returned unchanged.
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      // "Done" becomes "Done." while "Done." stays as it is, so the period is never doubled.
      if(value.Last() == '.')
      {
        return value;
      }

      return value.AppendPeriod();
    }

    public static string AppendEllipsis(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("...", appendSpace);
    }

    public static string JoinWith(String separator, params String[] values)
    {
      return String.Join(separator, values);
    }

    public static string AppendEllipsis(this string value)
    {
      return value.AppendEllipsis(false);
    }

    public static string AppendEquals(this string value)
    {
      return value.AppendEquals(false);
    }

    public static string AppendEquals(this string value, bool appendSpace)
    {
      return value.AppendWithOptionalSpace("=", appendSpace);
    }

    public static string FormatWith(this string format, params object[] args)
    {
      return format.FormatWith(CultureInfo.InvariantCulture, args);
    }

    public static string FormatWith(this string format, IFormatProvider provider, params object[] args)
    {
      // A null or empty format is returned unchanged without calling String.Format, so args are
      // then ignored.
      if(String.IsNullOrEmpty(format))
      {
        return format;
      }

      // A null provider falls back to the invariant culture, matching the parameterless overload.
      if(provider != null)
      {
        return String.Format(provider, format, args);
      }

      return String.Format(CultureInfo.InvariantCulture, format, args);
    }

    public static string AppendSpacedDash(this string value)
    {
      // Blank text gets no separator; "A" becomes "A - ".
      if(String.IsNullOrWhiteSpace(value))
      {
        return value;
      }

      return value + " - ";
    }

    public static string WrapWithDashes(this string value, Boolean withSpaces = false)
    {
      // Concatenation treats a null value as empty, so null yields "--" or "-  -".
      if(withSpaces)
      {
        return "- " + value + " -";
      }

      return "-" + value + "-";
    }

    public static string AppendDash(this string value)
    {
      return value.AppendDash(false);
    }

    public static string AppendDash(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("-", appendSpace);
    }

    public static string AppendTripleDash(this string value)
    {
      return value.AppendTripleDash(false);
    }

    public static string AppendTripleDash(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("---", appendSpace);
    }

    public static string Left(this string value, int numberOfCharacters)
    {
      // Both guards run before any work: a null value or a negative count is rejected through the
      // shared guard helper.
      CoreUtilities.Guard.RequireNotNull(value, "value", Component.Infrastructure, "{63DB3788-FF84-4B0A-951B-DE7870C830C9}");
      CoreUtilities.Guard.RequireNonNegative(numberOfCharacters, "numberOfCharacters", Component.Infrastructure, "{2CD720AF-3BDA-4958-8DC4-7804A37E42DE}");

      if(numberOfCharacters == 0)
      {
        return String.Empty;
      }

      // When the text is already short enough it is returned as is; "abcdef" with 3 gives "abc".
      if(value.Length <= numberOfCharacters)
      {
        return value;
      }
      
      return value.Substring(0, numberOfCharacters);
    }

    public static string AppendQuestionMark(this string value)
    {
      return value.AppendQuestionMark(false);
    }

    public static string AppendQuestionMark(this string value, bool appendSpace)
    {
      return value.AppendWithOptionalSpace("?", appendSpace);
    }

    public static string AppendCloseBracket(this string value)
    {
      return value.AppendCloseBracket(false);
    }

    public static string AppendCloseBracket(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("]", appendSpace);
    }

    public static string AppendOpenBracket(this string value)
    {
      return value.AppendOpenBracket(false);
    }

    public static string AppendOpenBracket(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("[", appendSpace);
    }

    public static string AppendSemicolon(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace(";", appendSpace);
    }

    public static string AppendSemicolon(this string value)
    {
      return value.AppendSemicolon(false);
    }

    public static string AppendSlash(this string value)
    {
      return value.AppendSlash(false);
    }

    public static string AppendSlash(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("/", appendSpace);
    }

    public static string AppendSpace(this string value)
    {
      // A null suffix is treated as empty, so only the space is appended.
      return value.AppendWithOptionalSpace(null, true);
    }

    public static string AppendWithOptionalSpace(this string value, string suffix, Boolean appendSpace)
    {
      // A null value passes through as null, which every Append overload that delegates here
      // inherits.
      if(value == null)
      {
        return null;
      }

      return value + (suffix ?? string.Empty) + (appendSpace ? " " : string.Empty);
    }

    public static string AppendUnderscore(this string value)
    {
      return value.AppendUnderscore(false);
    }

    public static string AppendNewLineIfNotBlank(this string value)
    {
      if(!String.IsNullOrWhiteSpace(value))
      {
        return value + Environment.NewLine;
      }

      return value;
    }

    public static string AppendUnderscore(this string value, Boolean appendSpace)
    {
      return value.AppendWithOptionalSpace("_", appendSpace);
    }

    public static string WrapInBrackets(this string value)
    {
      if(String.IsNullOrWhiteSpace(value))
      {
        return value;
      }

      return "[" + value + "]";
    }

    public static string UnwrapBrackets(this string value)
    {
      if(String.IsNullOrWhiteSpace(value))
      {
        return value;
      }

      // The pattern is anchored at both ends, so the brackets must be the first and last
      // characters; "[1.2.3]" gives "1.2.3", "[a]b" is unchanged, and "[a][b]" gives "a][b"
      // because the lazy group still has to reach the final bracket.
      Match match = BracketRegex.Match(value);
      if(match.Success)
      {
        return match.Groups[1].Value;
      }

      return value;
    }

    public static string AppendSquared(this string value)
    {
      if(!String.IsNullOrWhiteSpace(value))
      {
        // Appends a superscript two, for units such as square metres; blank text is left alone.
        return value + "²";
      }

      return value;
    }

    public static string RepeatWithBuilder(this string value, int count)
    {
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      StringBuilder builder = new StringBuilder();
      // Same result as Repeat, built with a StringBuilder instead of repeated concatenation; a
      // non-positive count gives an empty string.
      for(Int32 i = 0; i < count; i++)
      {
        builder.Append(value);
      }

      return builder.ToString();
    }

    public static string TruncateWithEllipsis(this string value, int maxCharacters)
    {
      // Reading Length means a null value throws a NullReferenceException here.
      if(value.Length <= maxCharacters)
      {
        return value;
      }

      // The ellipsis is added after the cut, so the result is maxCharacters plus three long;
      // "abcdefgh" with 5 gives "abcde...".
      return value.Left(maxCharacters).AppendEllipsis();
    }

    public static string TruncateMiddle(this string value, int maxLength)
    {
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      if(value.Length <= maxLength)
      {
        return value;
      }

      // Three extra characters are removed to make room for the ellipsis, so the result is exactly
      // maxLength long.
      int removeCount = value.Length - maxLength + 3;
      int keepCount = value.Length - removeCount;
      // Example with a 20-character value and maxLength 10: removeCount is 13, keepCount is 7, the
      // first 3 characters are kept, and the tail starts at index 16, keeping 4, for 3 + 3 + 4 =
      // 10 characters.
      string preString = value.Substring(0, keepCount / 2);
      string postString = value.Substring(keepCount / 2 + removeCount);
      return preString + "..." + postString;
    }

    public static string TrimTrailingZeros(this string value)
    {
      // Only strings that contain a period and end in zero are touched, so "100" keeps its zeros
      // while "1.500" becomes "1.5".
      if(!String.IsNullOrWhiteSpace(value) && value.Contains(".") && value.EndsWith("0"))
      {
        value = value.TrimEnd('0');
        // When every fractional digit was a zero the dangling period goes too: "2.00" becomes
        // "2.".
        if(value.EndsWith("."))
        {
          return value.Remove(value.Length - 1);
        }

        return value;
      }

      return value;
    }

    public static string WrapText(this string text, int width)
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      if(width < 1)
      {
        return text;
      }

      int position;
      int next;
      // Each pass handles one source line, found by searching for the platform line separator;
      // next points just past that separator, or to the end of the text for the last line.
      for(position = 0; position < text.Length; position = next)
      {
        int endOfLine = text.IndexOf(Environment.NewLine, position, StringComparison.OrdinalIgnoreCase);
        if(endOfLine == -1)
        {
          endOfLine = text.Length;
          next = endOfLine;
        }
        else
        {
          next = endOfLine + Environment.NewLine.Length;
        }

        // A non-empty line is emitted in chunks of at most width characters, each followed by a
        // line separator, so the output always ends with one.
        if(endOfLine > position)
        {
          do
          {
            int length = endOfLine - position;
            // Only over-long chunks are shortened; FindBreakPosition backs up to a word boundary
            // or, lacking one, cuts hard at width.
            if(length > width)
            {
              length = FindBreakPosition(text, position, width);
            }

            builder.Append(text, position, length);
            builder.Append(Environment.NewLine);
            position += length;

            // Whitespace left at the start of the next chunk is skipped so wrapped lines do not
            // begin with spaces.
            for(; position < endOfLine; position++)
            {
              if(!Char.IsWhiteSpace(text[position]))
              {
                break;
              }
            }
          }
          while(endOfLine > position);

          continue;
        }

        // An empty source line still produces an empty output line, so blank lines are kept.
        builder.Append(Environment.NewLine);
      }

      return builder.ToString();
    }

    public static string CollapseWhitespace(this string value)
    {
      if(String.IsNullOrWhiteSpace(value))
      {
        // Blank input is trimmed, so "   " becomes empty while null stays null.
        return value?.Trim();
      }

      // Any run of two or more whitespace characters, newlines included, becomes one space; single
      // tabs or newlines stay, and leading or trailing runs become a single space rather than
      // being removed.
      return Regex.Replace(value, @"([\s]{2,})", AppendSpace(String.Empty));
    }

    public static string JoinLines(this string value)
    {
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      // Lines are split on CRLF first and then on bare LF, so both line-ending styles are joined;
      // each piece is trimmed and joined with one space, so "a \r\n b\nc" gives "a b c", while an
      // empty line leaves a double space.
      var lines = Regex.Split(value, @"\r\n").SelectMany(x => Regex.Split(x, @"\n")).ToList();
      return String.Join(" ", lines.Select(y => y.Trim()));
    }

    public static string CollapseBlankLines(this string value)
    {
      if(String.IsNullOrEmpty(value))
      {
        return value;
      }

      // Any run of three or more CR or LF characters becomes two line separators; a six-character
      // "\r\n\r\n\r\n" collapses to a single blank line.
      return Regex.Replace(value, @"[\r\n]{3,}", Environment.NewLine + Environment.NewLine);
    }

    public static IList<int> FindAllIndexes(this string value, string search, bool ignoreCase, int maxResults = 0)
    {
      var indexes = new List<int>();
      // Blank value or blank search text yields an empty list rather than an error.
      if(!String.IsNullOrWhiteSpace(value) && !String.IsNullOrWhiteSpace(search))
      {
        int length = search.Length;

        // Case-insensitive matching upper-cases both strings and then compares ordinally.
        if(ignoreCase)
        {
          value = value.ToUpperInvariant();
          search = search.ToUpperInvariant();
        }

        for(int i = 0; i < value.Length;)
        {
          if((i = value.IndexOf(search, i, StringComparison.Ordinal)) == -1)
          {
            break;
          }

          // A maxResults of zero or less means no limit; otherwise the search stops once that many
          // indexes are collected.
          if(maxResults > 0 && indexes.Count >= maxResults)
          {
            break;
          }

          indexes.Add(i);
          // Skipping past the whole match makes results non-overlapping: "aa" in "aaaa" gives 0
          // and 2.
          i += length;
        }

        return indexes;
      }
      
      return indexes;
    }

    public static string ReplaceSpecialChars(this string value, string replacement = "___")
    {
      // Null is normalized to an empty string here, whereas whitespace-only text is returned
      // unchanged below.
      if(String.IsNullOrEmpty(value)) 
      {
        return String.Empty;
      }
    
      if(String.IsNullOrWhiteSpace(value))
      {
        return value;
      }

      var result = new StringBuilder(value.Length);
      foreach(char cc in value)
      {
        // Every character found in the shared SpecialCharacters set is replaced by the whole
        // replacement string, so "a&b" gives "a___b"; changes to that public set affect all later
        // calls.
        if(SpecialCharacters.Contains(cc))
        {
          result.Append(replacement);
        }
        else
        {
          result.Append(cc);
        }
      }

      return result.ToString();
    }

    private static int FindBreakPosition(string text, int start, int max)
    {
      // Scanning starts at the character just past the width limit, so a space exactly there still
      // counts as a break; the caller only calls this when the remaining line is longer than max,
      // so start + max stays inside the line.
      int position = max;

      while(position >= 0)
      {
        if(Char.IsWhiteSpace(text[start + position]))
        {
          break;
        }
        position--;
      }

      // No whitespace within reach means a single long word, which is cut hard at max.
      if(position < 0)
      {
        return max;
      }

      // Backing up over the whole whitespace run keeps trailing spaces off the emitted line; with
      // "hello world" and max 8 the first scan stops on the space at 5, and the result is 5,
      // emitting "hello".
      while(position >= 0)
      {
        if(!Char.IsWhiteSpace(text[start + position]))
        {
          break;
        }
        position--;
      }

      return position + 1;
    }

    #endregion

    /// <summary>
    /// Replaces non-breaking spaces by ordinary spaces.
    /// </summary>
    public static string removeNbsp(this string value)
    {
      // A null value yields null; only U+00A0 is replaced, other space characters are untouched.
      return value?.Replace('\u00A0', ' ');
    }

    /// <summary>
    /// Ends the text with exactly one line break.
    /// </summary>
    public static string NormalizeLineEnd(this string value)
    {
      // All trailing CR and LF characters are stripped before one platform separator is added, so
      // "a\r\n\r\n" gives "a" plus one line break and null gives just the line break.
      return (value ?? String.Empty).TrimEnd('\r', '\n') + Environment.NewLine;
    }

    /// <summary>
    /// Drops the minus sign of a formatted number that is zero ("-0.000" becomes "0.000").
    /// </summary>
    public static string NormalizeNumber(string value)
    {
      // Parsing uses the current culture, so the text must use that culture's decimal separator to
      // be recognized as zero; "-0.000" loses its sign while "-0.001" stays negative.
      if (value != null && value.StartsWith("-", StringComparison.Ordinal)
          && Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double number) && number == 0.0)
      {
        return value.Substring(1);
      }

      return value;
    }

    /// <summary>
    /// Doubles the braces, so the text passes through String.Format unchanged.
    /// </summary>
    public static string ProtectUnitFormatTokens(this string value)
    {
      // Each brace is doubled, so "{0}" becomes "{{0}}", which String.Format renders back as "{0}"
      // rather than treating it as a placeholder.
      return value?.Replace("{", "{{").Replace("}", "}}");
    }

    /// <summary>
    /// The text followed by a space (the space goes before what follows), or empty for a blank
    /// text.
    /// </summary>
    public static string SpaceBeforeIfNonEmpty(this string value)
    {
      // Only null and empty count as blank here; whitespace-only text still gets a space appended,
      // so "kg" gives "kg ".
      return String.IsNullOrEmpty(value) ? String.Empty : value.AppendSpace();
    }

    /// <summary>
    /// The text followed by a non-breaking space (as HTML's &amp;nbsp;), so it stays joined to
    /// what follows.
    /// </summary>
    public static string NonBreakingSpaceBeforeIfNonEmpty(this string value)
    {
      // Same emptiness rule as SpaceBeforeIfNonEmpty, but appends U+00A0 so line wrapping will not
      // split the text from what follows.
      return String.IsNullOrEmpty(value) ? String.Empty : value + '\u00A0';
    }
  }
}
