using System.Collections.Generic;
using System.Text;
using Pagination;

namespace TextReportInternals
{
  /// <summary>
  /// Converts text with unit formatting, writing powers 2, 3 and 4 as superscript characters.
  /// </summary>
  /// <seealso cref="TextReportInternals.PlainTextConverter" />
  /// <seealso cref="TextReportInternals.Deformatter" />
  internal sealed class SuperscriptTextConverter : Deformatter
  {
    /// <summary>
    /// Converts the specified text.
    /// </summary>
    /// <param name="s">The text.</param>
    /// <returns>The converted text.</returns>
    public string Format(string s)
    {
      // A fresh appender per call keeps conversions independent of each other.
      var stripper = new SuperscriptAppender();
      return stripper.ConvertText(s);
    }

    private sealed class SuperscriptAppender : EntityTextConverter
    {
      protected override void AppendToken(string currentTag, string c)
      {
        // Inside a unit tag, the digits 2, 3 and 4 become superscript characters; any other
        // character that is not a tag number is written with a leading caret, e.g. "5" becomes
        // "^5".
        if (IsUnitTag(currentTag) && !IsTagNumber(c))
        {
          switch (c)
          {
            case "2":
            {
              _sb.Append("²");
              return;
            }
            case "3":
            {
              _sb.Append("³");
              return;
            }
            case "4":
            {
              _sb.Append("⁴");
              return;
            }
            default:
            {
              _sb.Append("^");
              break;
            }
          }
        }
        _sb.Append(c);
      }
    }
  }

  internal class EntityTextConverter : TextConverterBase
  {
    public string ConvertText(string s)
    {
      // The shared builder is cleared first so one converter instance can be reused for several
      // texts.
      _sb.Clear();
      return Strip(s);
    }

    #region Overrides of TextConverterBase

    /// <summary>
    /// Plain variant: every non-number character inside a unit tag gets a caret, e.g. "2" becomes
    /// "^2".
    /// </summary>
    protected override void AppendToken(string currentTag, string c)
    {
      if (IsUnitTag(currentTag) && !IsTagNumber(c))
      {
        _sb.Append("^");
      }
      _sb.Append(c);
    }

    protected override IDictionary<string, string> GetEntityMap()
    {
      return _conversions;
    }

    protected override string GetResult()
    {
      return _sb.ToString();
    }

    #endregion

    protected readonly StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Maps the named entities used in markup to their characters; a non-breaking space becomes a
    /// normal space.
    /// </summary>
    private static readonly Dictionary<string, string> _conversions = new Dictionary<string, string>
      {
        { "&Delta;", "Δ" },
        { "&delta;", "δ" },
        { "&beta;", "β" },
        { "&epsilon;", "ε" },
        { "&Phi;", "Φ" },
        { "&Psi;", "Ψ" },
        { "&sum;", "∑" },
        { "&#x278;", "ɸ" },
        { "\u00A0", " " },
      };
  }

  /// <summary>
  /// Converts text with unit formatting, writing powers with the '^' character.
  /// </summary>
  /// <seealso cref="TextReportInternals.SuperscriptTextConverter" />
  /// <seealso cref="TextReportInternals.Deformatter" />
  internal sealed class PlainTextConverter : Deformatter
  {
    /// <summary>
    /// Converts the specified text.
    /// </summary>
    /// <param name="s">The text.</param>
    /// <returns>The converted text.</returns>
    public string Format(string s)
    {
      var stripper = new EntityTextConverter();
      return stripper.ConvertText(s);
    }
  }
}
