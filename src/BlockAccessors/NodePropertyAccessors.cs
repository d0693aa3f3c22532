/*
 * Reads typed property values from a parsed node for the loader, turning every absence or type
 * mismatch into a ParseException that carries a file position. Each public reader calls the
 * private GetValue, which finds the first Property child whose name matches case-insensitively,
 * and then checks the value's runtime type with a pattern match.
 */
using System;
using System.Linq;

using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;
using Helpers;
using Sptx.Documents;
using Sptx.ValueTypes;
using SptxLoading;
using Validation;

namespace BlockAccessors;

/// <summary>
/// Contains a set of extension methods for reading typed property values of nodes.
/// </summary>
/// <remarks>Does not have any side effects, pure functions.</remarks>
internal static class NodePropertyAccessors
{
  public static string GetString(this Node node, string propertyName)
  {
    var value = node.GetValue(propertyName);
    return value switch
    {
      StringValue String => String.Value,

      _ => throw new ParseException($"The property `{propertyName}` has invalid data type, expected `string`", value.Position)
    };
  }

  public static int GetInteger(this Node node, string propertyName)
  {
    var value = node.GetValue(propertyName);
    return value switch
    {
      IntegerValue Integer => Integer.Value,

      _ => throw new ParseException($"The property `{propertyName}` has invalid data type, expected `integer`", value.Position)
    };
  }

  public static double GetDouble(this Node node, string propertyName)
  {
    var value = node.GetValue(propertyName);
    // Integers are accepted and widened, so a property written as 3 reads back as 3.0, while a
    // string or boolean still fails.
    return value switch
    {
      DoubleValue Number => Number.Value,
      IntegerValue Integer => Integer.Value,

      _ => throw new ParseException($"The property `{propertyName}` has invalid data type, expected `double`", value.Position),
    };
  }

  public static bool GetBoolean(this Node node, string propertyName)
  {
    var value = node.GetValue(propertyName);
    return value switch
    {
      BooleanValue Boolean => Boolean.Value,

      _ => throw new ParseException($"The property `{propertyName}` has invalid data type, expected `boolean`", value.Position)
    };
  }

  public static T GetEnum<T>(this Node node, string propertyName) where T : System.Enum
  {
    var type = typeof(T);
    var value = node.GetValue(propertyName);
    // Enum members are matched by their display name, or by the field name when no Display
    // attribute exists, ignoring case; a non-string value fails the same check, and the error
    // lists the values TypeHelper reports as valid.
    if (value is not StringValue literal || !EnumSerializationHelper.IsDefinedName(type, literal.Value))
    {
      var literalValues = TypeHelper.GetValidValues(type);

      string joinedExpected = string.Join(" or ", literalValues);
      throw new ParseException($"The property `{propertyName}` has invalid value, expected {joinedExpected}", value.Position);
    }

    return (T)EnumSerializationHelper.ParseByDisplayName(type, literal.Value);
  }

  public static string GetStringOneOf(this Node node, string propertyName, params string[] expectedValues)
  {
    var value = node.GetValue(propertyName);
    // The match ignores case but the value is returned as written: with expected yes, the text YES
    // passes and YES is returned rather than yes.
    if (value is not StringValue String || !expectedValues.Any(v => StringHelpers.EqualsIgnoreCase(String.Value, v)))
    {
      string joinedExpected = string.Join(" or ", expectedValues.Select(StringHelpers.Quote));
      throw new ParseException($"The property `{propertyName}` has invalid value, expected {joinedExpected}", value.Position);
    }

    return String.Value;
  }

  public static int GetIntegerOneOf(this Node node, string propertyName, params int[] expectedValues)
  {
    var value = node.GetValue(propertyName);
    // Membership is exact, and a double such as 2.0 fails the type test before Contains runs.
    if (value is not IntegerValue number || !expectedValues.Contains(number.Value))
    {
      string joinedExpected = string.Join(" or ", expectedValues);
      throw new ParseException($"The property `{propertyName}` has invalid value, expected {joinedExpected}", value.Position);
    }

    return number.Value;
  }

  private static Value GetValue(this Node node, string propertyName)
  {
    // Only the first matching property counts, so later duplicates are ignored; the
    // missing-property error points at the enclosing block's name position.
    var property = node.Children.OfType<Property>().FirstOrDefault(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, propertyName));
    if (property is null)
    {
      var block = node as Block2;
      throw new ParseException($"The property `{propertyName}` could not be found in the block `{block.Name.Name}`", block.Name.Position);
    }

    return property.Value;
  }
}
