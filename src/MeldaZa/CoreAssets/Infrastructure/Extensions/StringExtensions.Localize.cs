using System;
using System.Globalization;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
  /// <summary>
  /// The localization steps callers apply to the texts of <see cref="MeldaZa.CoreAssets.Localizer.Strings"/>
  /// and to their own texts. The program has a single language, so localizing returns the text
  /// itself; the members differ only in the ending or case their names ask for, and the format
  /// members fill the placeholders with the invariant culture, as FormatWith does.
  /// </summary>
  public static partial class StringExtensions
  {
    #region Localize

    /// <summary>
    /// Returns the text. With endSentence it is closed with a period and a space, so the next
    /// sentence can follow directly: "A".Localize(true) + "B" gives "A. B".
    /// </summary>
    public static string Localize(this string text, bool endSentence = false)
    {
      if(text == null || !endSentence)
      {
        return text;
      }

      return text + ". ";
    }

    public static string Translate(this string text, bool endSentence = false) => text.Localize(endSentence);

    public static string GetLocalizedString(this string text, bool endSentence = false) => text.Localize(endSentence);

    public static string UnderlineHotKeys(this string text, bool endSentence = false) => text.Localize(endSentence);

    public static string ToDisplayText(this string text, bool endSentence = false) => text.Localize(endSentence);

    public static string ToSentence(this string text, bool endSentence = false) => text.Localize(endSentence);

    public static string ToSentenceForm(this string text, bool addPoint = false) => text.Localize(addPoint);

    public static string Localized(this string text) => text.Localize();

    public static string GetTranslated(this string text) => text.Localize();

    public static string TranslateRef(this string text) => text.Localize();

    public static string TranslateLocalizationString(this string text) => text.Localize();

    public static string ToCurrentCulture(this string text) => text.Localize();

    public static string ShortPath(this string text) => text.Localize();

    public static string Strip(this string text) => text.Localize();

    public static string AsFileManagerString(this string text) => text.Localize();

    public static string ToDisplayString(this string text) => text.Localize();

    public static string ToDisplayMessage(this string text) => text.Localize();

    public static string ToValidationMessage(this string text) => text.Localize();

    public static string ToErrorText(this string text) => text.Localize();

    public static string ToErrorMessage(this string text) => text.Localize();

    public static string ToMessage(this string text) => text.Localize();

    public static string ToMessageText(this string text) => text.Localize();

    public static string ToMessageTemplate(this string text) => text.Localize();

    public static string AsLogExceptionMessage(this string text) => text.Localize();

    public static string ToText(this string text) => text.Localize();

    public static string PrepareForDisplay(this string text) => text.Localize();

    public static string SanitizeResourceString(this string text) => text.Localize();

    public static string OnBaseSimpleExtension(this string text) => text.Localize();

    public static string DisplayName(this string text) => text.Localize();

    public static string FormatTitle(this string text) => text.Localize();

    public static string SmartWordLineBreaks(this string text) => text.Localize();

    /// <summary>
    /// Debug builds add details on what uses the item; this build adds nothing.
    /// </summary>
    public static string AppendInUseDetailsInDebug(this string text) => text.Localize();

    /// <summary>
    /// The text, or an empty string for null.
    /// </summary>
    public static string NotNull(this string text) => text.Localize() ?? string.Empty;

    #endregion

    #region Endings

    public static string LocalizeProgress(this string text) => text.Localize().AppendEllipsis();

    public static string LocalizeWithEllipsis(this string text) => text.Localize().AppendEllipsis();

    public static string WithEllipsis(this string text) => text.Localize().AppendEllipsis();

    public static string ToProgressText(this string text) => text.Localize().AppendEllipsis();

    public static string ToBusyText(this string text) => text.Localize().AppendEllipsis();

    public static string AddPeriod(this string text) => text.Localize().AppendPeriod();

    public static string AddDot(this string text) => text.Localize().AppendPeriod();

    /// <summary>
    /// Ends the text with a period and, with appendSpace, a space after it.
    /// </summary>
    public static string AppendSpaceAndPeriod(this string text, bool appendSpace = false) => text.Localize().AppendPeriod(appendSpace);

    /// <summary>
    /// Ends the text with a period (not doubled) and, with appendSpace, a space after it.
    /// </summary>
    public static string AsSentence(this string text, bool appendSpace = false) => text.Localize().EnsureEndsWithPeriod().AppendWithOptionalSpace(null, appendSpace);


    public static string AsQuestion(this string text) => text.Localize().AppendQuestionMark();

    public static string AddQuestionMark(this string text) => text.Localize().AppendQuestionMark();

    public static string ToQuestionForm(this string text) => text.Localize().AppendQuestionMark();

    public static string AsExclamationTitle(this string text) => text.Localize().AppendWithOptionalSpace("!", false);

    /// <summary>
    /// Ends the text with a colon and, with appendSpace, a space: "Path".AsLabel(true) gives "Path: ".
    /// </summary>
    public static string AsLabel(this string text, bool appendSpace = false) => text.Localize().AppendColon(appendSpace);

    public static string FormatPrefix(this string text, bool appendSpace = false) => text.Localize().AppendColon(appendSpace);

    public static string AppendSeparator(this string text, bool appendSpace = false) => text.Localize().AppendColon(appendSpace);

    public static string AppendTrailingSpace(this string text) => text.Localize().AppendSpace();

    public static string ToLine(this string text) => text.Localize().AppendNewLine();

    public static string WithNewLine(this string text) => text.Localize().AppendNewLine();

    public static string AddLineBreak(this string text) => text.Localize().AppendNewLine();

    public static string SingleBreak(this string text) => text.Localize().AppendNewLine();

    /// <summary>
    /// The text followed by " - ", to prefix a title or source with it.
    /// </summary>
    public static string WithHyphen(this string text) => text.Localize().AppendSpacedDash();

    public static string ToDisplayPrefix(this string text) => text.Localize().AppendSpacedDash();

    /// <summary>
    /// Appends a line separator and, with appendSpace, a space after it.
    /// </summary>
    public static string AppendNewLine(this string text, bool appendSpace = false) => text.AppendWithOptionalSpace(Environment.NewLine, appendSpace);

    #endregion

    #region Case and spacing

    /// <summary>
    /// Upper-cases the first character and leaves the rest as it is.
    /// </summary>
    public static string Capitalize(this string text)
    {
      text = text.Localize();
      if(String.IsNullOrEmpty(text))
      {
        return text;
      }

      return Char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1);
    }

    public static string CapitalizeFirstCharacter(this string text) => text.Capitalize();

    public static string CapitalizeFirstLetter(this string text) => text.Capitalize();

    public static string FirstCharToUpper(this string text) => text.Capitalize();

    public static string MakeFirstLetterCapital(this string text) => text.Capitalize();

    public static string ToSentenseCase(this string text) => text.Capitalize();

    public static string ToSentenceCase(this string text) => text.Capitalize();

    public static string NormalizeSpaces(this string text) => text.Localize().CollapseWhitespace();

    public static string UpdateWhitespace(this string text) => text.Localize().CollapseWhitespace();

    public static string NormalizeText(this string text) => text.Localize().CollapseWhitespace();

    public static string NormalizeSentence(this string text) => text.Localize().CollapseWhitespace();

    /// <summary>
    /// Drops the underscores that mark access keys.
    /// </summary>
    public static string RemoveAccelerators(this string text) => text.Localize()?.Replace("_", string.Empty);

    /// <summary>
    /// Replaces em dashes by plain hyphens.
    /// </summary>
    public static string RelaceMDashes(this string text) => text.Localize()?.Replace('\u2014', '-');

    #endregion

    #region Format

    /// <summary>
    /// Fills the placeholders of the localized text with the arguments, in the invariant culture.
    /// </summary>
    public static string Format(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string FormatString(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string FormatBy(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string AsFormat(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string IFormat(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string StringFormat(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string BuildString(this string format, params object[] args) => format.Localize().FormatWith(args);

    public static string FormatInvariant(this string format, params object[] args) => format.FormatWith(CultureInfo.InvariantCulture, args);

    public static string ToInvariant(this string format, params object[] args) => format.FormatWith(CultureInfo.InvariantCulture, args);

    #endregion
  }
}
