/*
 * Converts SPTX values to the text written into documents, and builds values back from plain CLR
 * objects. ToDisplayText renders numbers with the invariant culture so output does not depend on
 * the machine's locale, and ValueFactory gives each value it creates an empty file position.
 */
using System;
using System.IO;

using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;
using Sptx.ValueTypes;
using Unions;
using Validation;

namespace Helpers;

internal static class TextFormatting2
{
  /// <summary>
  /// Doubles always print with this many decimals, so 1.5 becomes 1.50000.
  /// </summary>
  private const int maxDoublePrecision = 5;

  public static string GetIdentifierText(Identifier value)
  {
    return StringHelpers.Quote(value.Name);
  }

  public static string ToDisplayText(Value value)
  {
    return ToDisplayText(value, false);
  }

  public static string ToDisplayText(Value value, bool alignNumberToRight)
  {
    if (value is EmptyValue2)
    {
      return "--";
    }

    if (value is StringValue literal)
    {
      return StringHelpers.Quote(literal.Value);
    }

    if (value is DoubleValue precise)
    {
      return precise.Value.ToString($"F{maxDoublePrecision}", System.Globalization.CultureInfo.InvariantCulture);
    }

    if (value is IntegerValue integer)
    {
      // With alignNumberToRight an integer 7 prints as 7.00000, matching the decimal count of
      // doubles in the same column; otherwise it prints as 7.
      return alignNumberToRight
               ? ((double)integer.Value).ToString($"F{maxDoublePrecision}", System.Globalization.CultureInfo.InvariantCulture)
               : integer.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    return value.GetUnderlyingValue().ToString();
  }

  public static string CommentLine(Comment value, string tabIndentation)
  {
    // A null comment or one with empty content yields an empty string instead of a bare comment
    // marker.
    if (string.IsNullOrEmpty(value?.Content))
    {
      return string.Empty;
    }

    return tabIndentation + "// " + value.Content.Trim();
  }

  public static string GetSpacing(int factor, int indentationSize)
  {
    return MakeSpaces(factor * indentationSize);
  }

  public static string MakeSpaces(int indentationSize)
  {
    return new string(' ', indentationSize);
  }
}

internal static class ValueFactory
{
  /// <summary>
  /// Enums are stored as strings under their display name, the same form GetEnum parses back; union
  /// values are unwrapped and converted recursively, null becomes an empty value, and anything else
  /// throws InvalidDataException.
  /// </summary>
  public static Value ToValue(object value)
  {
    switch (value)
    {
      case string text:
        return new StringValue(text, FilePosition.Empty);
      case int number:
        return new IntegerValue(number, FilePosition.Empty);
      case double real:
        return new DoubleValue(real, FilePosition.Empty);
      case bool flag:
        return new BooleanValue(flag, FilePosition.Empty);
      case Enum enumValue:
        return new StringValue(EnumSerializationHelper.GetDisplayName(enumValue), FilePosition.Empty);
      case IUnion oneOfValue:
        return ToValue(oneOfValue.GetValue());
      case null:
        return new EmptyValue2(FilePosition.Empty);
    }

    throw new InvalidDataException($"Unsupported value: `{value}`.");
  }
}
