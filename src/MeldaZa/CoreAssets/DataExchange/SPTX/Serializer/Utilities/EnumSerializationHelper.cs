/*
 * Maps enum members to and from the text names used in SPTX files, where a member's Display
 * attribute name replaces its field name when present. Lookups enumerate the enum's public static
 * literal fields, ordered by metadata token, and compare names case-insensitively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

using Validation;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;

/// <summary>
/// Manages serialization, deserialization and other tasks related to the `enum` type
/// </summary>
public static class EnumSerializationHelper
{
  public static IEnumerable<string> EnumerateDisplayNames(Type enumType)
  {
    return from fi in GetEnumFields(enumType)
           let attr = fi.GetCustomAttribute<DisplayAttribute>()
           select attr?.Name ?? fi.Name;
  }

  public static object ParseByDisplayName(Type enumType, string value)
  {
    foreach (var field in GetEnumFields(enumType))
    {
      // Once a Display name is set, the raw field name no longer matches, because only the display
      // name is compared.
      var name = field.GetCustomAttribute<DisplayAttribute>()?.Name ?? field.Name;
      if (StringHelpers.EqualsIgnoreCase(name, value))
      {
        // The matched field's own name is parsed, so the returned object is the enum member and
        // not the display text.
        return Enum.Parse(enumType, field.Name, ignoreCase: true);
      }
    }

    throw new ArgumentException("Value name `" + value + "` not recognized for enum `" + enumType.Name + "`", nameof(value));
  }

  public static string GetDisplayName<T>(T value) where T : Enum
  {
    return value.GetCustomAttribute<DisplayAttribute>()?.Name ?? value.ToString();
  }

  public static bool IsDefinedName(Type enumType, string value)
  {
    try
    {
      // Any exception from the parse, including the ArgumentException for an unknown name, is
      // turned into false.
      _ = ParseByDisplayName(enumType, value);
      return true;
    }
    catch (Exception)
    {
      return false;
    }
  }

  private static TDisplayKeyAttribute? GetCustomAttribute<TDisplayKeyAttribute>(this Enum value) where TDisplayKeyAttribute : Attribute
  {
    Type type = value.GetType();
    string? memberName = Enum.GetName(type, value);

    return type.GetField(memberName!)!.GetCustomAttribute<TDisplayKeyAttribute>();
  }

  private static IEnumerable<FieldInfo> GetEnumFields(Type enumType)
  {
    return enumType.GetFields(BindingFlags.Public | BindingFlags.Static)
                   .Where(fi => fi.IsLiteral)
                   .OrderBy(fi => fi.MetadataToken);
  }
}
