using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CoreUtilities;

namespace Helpers
{
  /// <summary>
  /// Extensions for Enum objects.
  /// </summary>
  internal static class EnumExtensions
  {
    /// <summary>
    /// Method used to set multiple Flag type enum keys in one statement.
    /// </summary>
    /// <typeparam name="T">The type of the flag.</typeparam>
    /// <param name="value">The Enum type</param>
    /// <param name="flag">The Enum flag to set</param>
    /// <returns>The flag value of the Enum containing the flag merged with the value provided.</returns>
    public static T SetFlag<T>(this Enum value, T flag)
    {
      // The flag is widened to 64 bits according to the enum's underlying type, ORed into value,
      // and parsed back. Example: value 5 with flag 2 gives 7.
      Guard.RequireNotNull(value, "value",
        MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure,
        "{F146073F-8435-495C-BA20-632C61539609}");

      // Using .NET 3.5 functions vs Enum.HasFlag(...)
      EnumValueInfo flagValueResults = new EnumValueInfo(flag,
        value.GetType());
      object castedFlagValueResult = value;

      // Long and ulong enums take the unsigned path. Every narrower underlying type takes the
      // signed path.
      if (flagValueResults.Signed != null)
        castedFlagValueResult = Convert.ToInt64(value, CultureInfo.CurrentCulture) | flagValueResults.Signed.Value;
      else if (flagValueResults.Unsigned != null)
        castedFlagValueResult = Convert.ToUInt64(value, CultureInfo.CurrentCulture) | flagValueResults.Unsigned.Value;

      // Cast & Return Result
      return (T)Enum.Parse(value.GetType(), castedFlagValueResult.ToString(), false);
    } // SetFlag

    /// <summary>
    /// Method used to un-set multiple Flag type enum keys in one statement.
    /// </summary>
    /// <typeparam name="T">The type of the flag.</typeparam>
    /// <param name="value">The Enum value.</param>
    /// <param name="flag">The Enum flag to remove.</param>
    /// <returns>The value with the flag removed.</returns>
    public static T ClearFlag<T>(this Enum value, T flag)
    {
      // The flag's bits are masked out of value, so value 7 with flag 2 gives 5. Clearing a flag
      // that is not set leaves value unchanged.
      Guard.RequireNotNull(value, "value",
        MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure,
        "{6F2214C1-C71F-49D5-8236-C17347A1BC45}");

      // Using .NET 3.5 functions vs Enum.HasFlag(...)
      EnumValueInfo flagValueResults = new EnumValueInfo(flag,
        value.GetType());
      object castedFlagValueResult = value;

      if (flagValueResults.Signed != null)
        castedFlagValueResult = Convert.ToInt64(value, CultureInfo.CurrentCulture) & ~flagValueResults.Signed.Value;
      else if (flagValueResults.Unsigned != null)
        castedFlagValueResult = Convert.ToUInt64(value, CultureInfo.CurrentCulture) & ~flagValueResults.Unsigned.Value;

      // Cast & Return Result
      return (T)Enum.Parse(value.GetType(),
        castedFlagValueResult.ToString(), false);
    } // ClearFlag

    /// <summary>
    /// Method used to check if a flag type enum contains a specific flag/key.
    /// [ex. if(userRequested.IsFlagSet(headerColumn.Key) == true)]
    /// </summary>
    /// <typeparam name="T">The type of the flag.</typeparam>
    /// <param name="value">The Enum value.</param>
    /// <param name="flag">The flag to look for.</param>
    /// <returns>True if all bits of the flag are set in the value.</returns>
    public static bool IsFlagSet<T>(this Enum value, T flag)
    {
      // Every bit of flag must be present. Value 5 with flag 4 gives true, and value 5 with flag 6
      // gives false. A zero flag is always reported as set.
      Guard.RequireNotNull(value, "value",
        MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure,
        "{737B1DFA-1673-480F-9273-696FA0CC6C9A}");

      // Using .NET 3.5 functions vs Enum.HasFlag(...)
      Type valueType = value.GetType();
      EnumValueInfo flagValueResults = new EnumValueInfo(flag, valueType);

      if (flagValueResults.Signed != null)
        return (Convert.ToInt64(value, CultureInfo.CurrentCulture) & flagValueResults.Signed.Value) ==
               flagValueResults.Signed.Value;
      else if (flagValueResults.Unsigned != null)
        return (Convert.ToUInt64(value, CultureInfo.CurrentCulture) & flagValueResults.Unsigned.Value) ==
               flagValueResults.Unsigned.Value;

      return false;
    } // IsFlagSet

    /// <summary>
    /// Method used to check if a flag type enum does not contains a specific flag/key.
    /// [ex. if(userRequested.IsFlagNotSet(headerColumn.Key) == true)]
    /// </summary>
    /// <typeparam name="T">The type of the flag.</typeparam>
    /// <param name="value">The Enum value.</param>
    /// <param name="flag">The flag to look for.</param>
    /// <returns>True if the flag is not fully set in the value.</returns>
    public static bool IsFlagNotSet<T>(this Enum value, T flag)
    {
      // Also true when flag is only partly set, for example value 4 with flag 6.
      return (!IsFlagSet(value, flag));
    } // IsFlagNotSet

    /// <summary>
    /// Performs a generic string conversion on the given enum with justification by attribute.
    /// </summary>
    /// <param name="value">Enum to convert</param>
    /// <returns>The description attribute text, or the enum name if there is none.</returns>
    public static string GetDescription(this Enum value)
    {
      // value must be a single named member. A combined flags value such as "A, B" names no field,
      // so GetField returns null and this line throws.
      DescriptionAttribute  attr = value.GetType().GetField(value.ToString()).GetCustomAttributes(false).OfType<DescriptionAttribute>().FirstOrDefault();
      // Falls back to the member name when the field has no DescriptionAttribute.
      return attr?.Description ?? value.ToString();
    } // GetDescription

    /// <summary>
    /// Holds a flag value converted to a signed or unsigned 64-bit number.
    /// </summary>
    private sealed class EnumValueInfo
    {
      /// <summary>
      /// Each instance sets exactly one of Signed or Unsigned, chosen only by the enum's underlying
      /// type.
      /// </summary>
      private static readonly Type UnsignedLongType = typeof(ulong);
      private static readonly Type SignedLongType = typeof(long);

      public EnumValueInfo(object value, Type enumType)
      {
        // This checks the target enum's type, not the flag's. The flag only needs to convert to a
        // 64-bit number.
        if (!enumType.IsEnum)
          throw new ArgumentException("Value provided is not an enumerated type!");

        Type underlyingType = Enum.GetUnderlyingType(enumType);

        // Narrower types fit in long whether they are signed or not. Long and ulong both use the
        // ulong path, where a negative flag throws OverflowException.
        if (underlyingType != SignedLongType && underlyingType != UnsignedLongType)
        {
          Signed = Convert.ToInt64(value, CultureInfo.CurrentCulture);
          return;
        }

        Unsigned = Convert.ToUInt64(value, CultureInfo.CurrentCulture);
      }

      public long? Signed { get; set; }

      public ulong? Unsigned { get; set; }
    } // EnumValueInfo
 } // EnumExtensions
} // Helpers
