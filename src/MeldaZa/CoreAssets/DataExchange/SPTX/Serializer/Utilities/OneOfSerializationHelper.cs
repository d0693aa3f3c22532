/*
 * Decides whether a parsed value fits a union type and builds that union from it by passing the
 * value to the union type's one-argument constructor. Candidate types are the union's generic
 * arguments, tried in declaration order.
 */
using System;
using System.Linq;

using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using Helpers;
using Sptx.ValueTypes;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;

internal static class OneOfSerializationHelper
{
  public static bool MatchesOneOfType(Value value, Type type)
  {
    var oneOfValueType = value.GetUnderlyingValue().GetType();
    foreach (var genericArgType in type.GetGenericArguments())
    {
      // The comparison is on the exact runtime type, so an integer value does not match a double
      // argument.
      if (oneOfValueType == genericArgType)
      {
        return true;
      }

      if (genericArgType.IsEnum && value is StringValue { Value: var stringValue } && TypeHelper.IsValidValue(genericArgType, stringValue))
      {
        return true;
      }
    }

    return false;
  }

  public static object? CreateOneOfValue(Type oneOfType, Value value)
  {
    if (value is EmptyValue2)
    {
      return default;
    }

    // A nullable union is unwrapped so that its generic arguments are those of the union itself.
    oneOfType = Nullable.GetUnderlyingType(oneOfType) ?? oneOfType;

    // Try and match nicely by value object type first:
    object oneOfValue = value.GetUnderlyingValue();
    var genericArgTypes = oneOfType.GetGenericArguments();
    if (genericArgTypes.Contains(oneOfValue.GetType()))
    {
      return Activator.CreateInstance(oneOfType, oneOfValue);
    }

    // Try matching underlying value by name:
    var enumTypeArgs = genericArgTypes.Where(type => type.IsEnum).ToList();
    object? enumValue = null;
    if (enumTypeArgs.Any() && value is StringValue strValue)
    {
      // If several enum arguments share a name, the first in the generic argument list wins.
      enumValue = enumTypeArgs.Where(enumType => EnumSerializationHelper.IsDefinedName(enumType, strValue.Value))
                              .Select(enumType => EnumSerializationHelper.ParseByDisplayName(enumType, strValue.Value))
                              .FirstOrDefault();
      if (enumValue is not null)
      {
        return Activator.CreateInstance(oneOfType, enumValue);
      }
    }

    throw new ArgumentException($"Value name `{value}` not recognized for OneOf `{oneOfType.Name}`", nameof(value));
  }
}
