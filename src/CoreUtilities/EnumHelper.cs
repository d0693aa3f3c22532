using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using MeldaZa.CoreAssets.Localizer;

namespace CoreUtilities
{
    /// <summary>
    /// Class to hold static enumeration utility methods. 
    /// </summary>
    /// <seealso cref="System.Enum" />
    internal static class EnumHelper
    {
        /// <summary>
        /// Converts the enumeration value to a string.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The enumeration value.</param>
        /// <param name="output">The string output if the Enum is successfully converted to string.</param>
        /// <returns>
        ///   <c>true</c> if the Enum is successfully converted to string, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetName<TEnum>(TEnum e, out string output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return ConvertEnumToString<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to an array of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetNames<TEnum>(TEnum e, out string[] output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToStringArray<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to a list of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetNameList<TEnum>(TEnum e, out List<string> output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToStringList<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to an array of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetLongValues<TEnum>(TEnum e, out long[] output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToLongArray<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to a list of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetLongValueList<TEnum>(TEnum e, out List<long> output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToLongList<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to an array of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetIntValues<TEnum>(TEnum e, out int[] output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToIntArray<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to a list of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetIntValueList<TEnum>(TEnum e, out List<int> output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToIntList<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to an array of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetEnumValues<TEnum>(TEnum e, out TEnum[] output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToEnumArray<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the flagged enumeration value to a list of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The e.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryGetEnumValueList<TEnum>(TEnum e, out List<TEnum> output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToEnumList<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the string array to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A collection of strings containing the names or values to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member values.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryParseFlags<TEnum>(string[] value, out TEnum output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValuesToEnum<TEnum>(value, false, out output);
        }

        /// <summary>
        /// Converts the string array to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A collection of strings containing the names or values to convert to an enumeration member.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member values.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryParseFlags<TEnum>(string[] value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValuesToEnum<TEnum>(value, ignoreCase, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static bool TryParseToInt<TEnum>(string value, out int output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToInt<TEnum>(value, false, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static bool TryParseToInt<TEnum>(string value, bool ignoreCase, out int output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToInt<TEnum>(value, ignoreCase, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static bool TryParseToLong<TEnum>(string value, out long output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToLong<TEnum>(value, false, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static bool TryParseToLong<TEnum>(string value, bool ignoreCase, out long output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToLong<TEnum>(value, ignoreCase, out output);
        }

        /// <summary>
        /// Converts the enumeration value to an int.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The enumeration value.</param>
        /// <param name="output">The int form of the Enum.</param>
        /// <returns>
        ///   <c>true</c> if the value is successfully converted to an int, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryConvertToInt<TEnum>(TEnum e, out int output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToInt<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the enumeration value to a long.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="e">The enumeration value.</param>
        /// <param name="output">The long form of the Enum.</param>
        /// <returns>
        ///   <c>true</c> if the value is successfully converted to a long, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryConvertToLong<TEnum>(TEnum e, out long output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return EnumToLong<TEnum>(e, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryParseEnum<TEnum>(string value, out TEnum output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToEnum<TEnum>(value, false, out output);
        }

        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return StringValueToEnum<TEnum>(value, ignoreCase, out output);
        }

        /// <summary>
        /// Converts the long to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">An long to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryConvertFromLong<TEnum>(long value, out TEnum output)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return LongValueToEnum<TEnum>(value, out output);
        }

        /// <summary>
        /// Converts the int to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">An int to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        public static bool TryConvertFromInt<TEnum>(int value, out TEnum output)
          where TEnum : struct
        {
            // Verify that Generic Type is enumeration valid
            VerifyEnumType<TEnum>();
            return IntValueToEnum<TEnum>(value, out output);
        }

        /// <summary>
        /// Gets the string values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The string values of the every flag option of the enum.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static string[] GetNames<TEnum>()
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return GetEnumStringValues<TEnum>();
        }

        /// <summary>
        /// Gets the long values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The long values of the every flag option of the enum.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static long[] GetLongValues<TEnum>()
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return GetEnumLongValues<TEnum>();
        }

        /// <summary>
        /// Gets the int values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The int values of the every flag option of the enum.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static int[] GetIntValues<TEnum>()
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return GetEnumIntValues<TEnum>();
        }

        /// <summary>
        /// Gets the enum values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The enum values of the every flag option of the enum.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static TEnum[] GetEnumValues<TEnum>()
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            return GetValues<TEnum>();
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="name">The name of the Enum constant being converted.</param>
        /// <returns>
        /// A matching Enum
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static TEnum ParseOrDefault<TEnum>(string name)
          where TEnum : struct
        {
            VerifyEnumType<TEnum>();
            // Empty strings are also rejected with ArgumentNullException rather than falling back
            // to the default value.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            TEnum found;
            try
            {
                // Matching ignores case, and numeric strings parse to any value, even one that no
                // member defines.
                found = (TEnum)Enum.Parse(typeof(TEnum), name, true);
            }
            catch
            {
                // Any parse failure, including an unknown name, yields default(TEnum), whose
                // underlying value is zero whether or not a member has that value.
                found = default(TEnum);
            }

            return found;
        }

        /// <summary>
        /// Converts the enumeration value to a string.
        /// </summary>
        /// <param name="value">The enumeration value.</param>
        /// <returns>
        /// A string equal to the Enum
        /// </returns>
        /// <exception cref="ArgumentNullException">if value is null.</exception>
        public static string ToInvariantString(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The numeric form is used rather than the name, so the text does not change when
            // members are renamed; a value of 5 becomes "5".
            return ToLongValue(value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the enumeration to a long.
        /// </summary>
        /// <param name="value">The enumeration value.</param>
        /// <returns>A long form of the Enum</returns>
        /// <exception cref="ArgumentNullException">if value is null.</exception>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public static long ToLongValue(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Convert.ChangeType goes through IConvertible, so any underlying integral type works
            // here, unlike the private helpers. A ulong-based value above long.MaxValue throws
            // OverflowException.
            return (long)Convert.ChangeType(value, typeof(long), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convert the enumeration values to a string.
        /// </summary>
        /// <param name="enums">The arry of enumerated values.</param>
        /// <returns>A string of the enums separated with a ';'.If no enums are added, it returns a null</returns>
        /// <exception cref="ArgumentNullException">if value is null.</exception>
        public static string JoinAsString(params Enum[] enums)
        {
            if (enums == null)
            {
                throw new ArgumentNullException("enums");
            }

            // An empty argument list returns null rather than an empty string.
            string output = null;

            if (enums.GetLength(0) > 0)
            {
                // Each value becomes its invariant number, so two values 1 and 4 join to "1;4". A
                // null element makes ToInvariantString throw.
                List<string> values = enums.Select(e => e.ToInvariantString()).ToList();
                output = string.Join(";", values.ToArray());
            }

            return output;
        }


        /// <summary>
        /// checks if there are any flags left in the long.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="mask">The mask.</param>
        /// <returns>if there are any flags left in the long</returns>
        private static bool HasNoFlagsLeft<TEnum>(TEnum[] values, long mask)
          where TEnum : struct
        {
            foreach (TEnum t in values)
            {
                // If any member cannot be read as a long, such as a ulong-based value above
                // long.MaxValue, the whole check fails instead of skipping that member.
                if (!EnumToLong<TEnum>(t, out long tvalue))
                {
                    return false;
                }

                // Each member's bits are cleared from the mask; whatever remains afterward belongs
                // to no member. For members 1, 2 and 4 and a mask of 9, bit 8 remains, so the
                // result is false.
                mask &= ~tvalue;
            }

            return mask == 0;
        }
        /// <summary>
        /// Converts the enumeration value to a string.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumToConvert">The enumeration value.</param>
        /// <param name="output">The string output if the Enum is successfully converted to string.</param>
        /// <returns>
        ///   <c>true</c> if the Enum is successfully converted to string, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool ConvertEnumToString<TEnum>(TEnum enumToConvert, out string output)
         where TEnum : struct
        {
            bool success = false;

            output = null;
            try
            {
                // The name is the ToString form, so an undefined value gives its digits and a
                // flags combination gives a comma-separated list.
                output = enumToConvert.ToString();
                success = true;
            }
            catch
            {
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumStructValues">The enum data structure values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToStringArray<TEnum>(TEnum enumStructValues, out string[] output)
          where TEnum : struct
        {
            return EnumToStringArray(GetValues<TEnum>(), enumStructValues, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToStringArray<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out string[] output)
          where TEnum : struct
        {
            bool success = false;

            output = null;

            // On failure the array stays null, even though the list helper always produces a list.
            if (EnumToStringList(possibleFlags, enumFlags, out List<string> foundFlags))
            {
                output = foundFlags.ToArray();
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToStringList<TEnum>(TEnum enumFlags, out List<string> output)
          where TEnum : struct
        {
            return EnumToStringList(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of strings.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted to string, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToStringList<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out List<string> output)
          where TEnum : struct
        {
            bool success = false;

            output = new List<string>();

            if (EnumToEnumList(possibleFlags, enumFlags, out List<TEnum> foundFlags))
            {
                bool success2 = false;
                foreach (TEnum found in foundFlags)
                {
                    // ToString on an enum value is not expected to fail, so this branch only
                    // guards the catch-all in ConvertEnumToString.
                    if (!ConvertEnumToString(found, out string s))
                    {
                        success2 = true;
                        break;
                    }

                    // Names are deduplicated; two members with the same value produce the same
                    // ToString text and are listed once.
                    if (!output.Contains(s))
                    {
                        output.Add(s);
                    }
                }

                // The list must be non-empty, so a value whose bits match no member fails even if
                // no conversion error occurred.
                if (!success2 && output.Count > 0)
                {
                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToLongArray<TEnum>(TEnum enumFlags, out long[] output)
          where TEnum : struct
        {
            return EnumToLongArray(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToLongArray<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out long[] output)
          where TEnum : struct
        {
            bool success = false;

            output = null;

            // On failure the array stays null, even though the list helper always produces a list.
            if (EnumToLongList(possibleFlags, enumFlags, out List<long> foundFlags))
            {
                output = foundFlags.ToArray();
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToLongList<TEnum>(TEnum enumFlags, out List<long> output)
          where TEnum : struct
        {
            return EnumToLongList(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of longs.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>.
        /// </returns>
        private static bool EnumToLongList<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out List<long> output)
          where TEnum : struct
        {
            bool success = false;

            output = new List<long>();

            if (EnumToEnumList(possibleFlags, enumFlags, out List<TEnum> foundFlags))
            {
                bool success2 = false;
                foreach (TEnum found in foundFlags)
                {
                    if (!EnumToLong(found, out long l))
                    {
                        success2 = true;
                        break;
                    }

                    // Distinct members that share a numeric value are reduced to a single entry.
                    if (!output.Contains(l))
                    {
                        output.Add(l);
                    }
                }

                if (!success2 && output.Count > 0)
                {
                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToIntArray<TEnum>(TEnum enumFlags, out int[] output)
          where TEnum : struct
        {
            return EnumToIntArray(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToIntArray<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out int[] output)
          where TEnum : struct
        {
            bool success = false;

            output = null;

            // On failure the array stays null, even though the list helper always produces a list.
            if (EnumToIntList(possibleFlags, enumFlags, out List<int> foundFlags))
            {
                output = foundFlags.ToArray();
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToIntList<TEnum>(TEnum enumFlags, out List<int> output)
          where TEnum : struct
        {
            return EnumToIntList(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of ints.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToIntList<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out List<int> output)
          where TEnum : struct
        {
            bool success = false;

            output = new List<int>();

            if (EnumToEnumList(possibleFlags, enumFlags, out List<TEnum> foundFlags))
            {
                bool success2 = false;
                foreach (TEnum found in foundFlags)
                {
                    if (!EnumToInt(found, out int i))
                    {
                        success2 = true;
                        break;
                    }

                    // Distinct members that share a numeric value are reduced to a single entry.
                    if (!output.Contains(i))
                    {
                        output.Add(i);
                    }
                }

                if (!success2 && output.Count > 0)
                {
                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToEnumArray<TEnum>(TEnum enumFlags, out TEnum[] output)
          where TEnum : struct
        {
            return EnumToEnumArray(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to an array of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToEnumArray<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out TEnum[] output)
          where TEnum : struct
        {
            bool success = false;

            output = null;

            // On failure the array stays null, even though the list helper always produces a list.
            if (EnumToEnumList(possibleFlags, enumFlags, out List<TEnum> foundFlags))
            {
                output = foundFlags.ToArray();
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>.
        /// </returns>
        private static bool EnumToEnumList<TEnum>(TEnum enumFlags, out List<TEnum> output)
          where TEnum : struct
        {
            return EnumToEnumList(GetValues<TEnum>(), enumFlags, out output);
        }
        /// <summary>
        /// Converts the flagged enumeration value to a list of enums.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="possibleFlags">All enum values.</param>
        /// <param name="enumFlags">The enumeration values to convert.</param>
        /// <param name="output">The output.</param>
        /// <returns>
        ///   <c>true</c> if the flagged Enum is successfully converted, otherwise <c>false</c>
        /// </returns>
        private static bool EnumToEnumList<TEnum>(TEnum[] possibleFlags, TEnum enumFlags, out List<TEnum> output)
          where TEnum : struct
        {
            bool success = false;

            output = new List<TEnum>();

            if (EnumToLong(enumFlags, out long l))
            {
                bool success2 = false;
                // A zero value has no bits to match, so the loop below would find nothing and
                // report failure. Returning the value itself keeps "None" style members
                // convertible, giving a one-element result.
                if (l == 0)
                {
                    output.Add(enumFlags);
                }
                else
                {
                    // Order follows possibleFlags, which is the order Enum.GetValues returns; bits
                    // of the value that no member covers are ignored rather than reported as
                    // failure.
                    for (int i = 0; i < possibleFlags.GetLength(0); i++)
                    {
                        if (!EnumToLong(possibleFlags[i], out long curFlag))
                        {
                            success2 = true;
                            break;
                        }

                        // A member matches only when all of its bits are set in the value. With
                        // members A=1, B=2 and AB=3, the value 1 yields A alone.
                        if (curFlag != 0 && (l & curFlag) == curFlag)
                        {
                            TEnum found = possibleFlags[i];
                            if (!output.Contains(found))
                            {
                                output.Add(found);
                            }
                        }
                    }
                }

                // An empty result counts as failure, so a nonzero value whose bits match no member
                // returns false with an empty list, never null.
                if (!success2 && output.Count > 0)
                {
                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Converts the string array to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A collection of strings containing the names or values to convert to an enumeration member.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member values.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValuesToEnum<TEnum>(string[] value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            return StringValuesToEnum(GetValues<TEnum>(), value, ignoreCase, out output);
        }
        /// <summary>
        /// Converts the string array to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="value">A collection of strings containing the names or values to convert to an enumeration member.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member values.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValuesToEnum<TEnum>(TEnum[] values, string[] value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            bool success = false;

            // The default output is the first member in Enum.GetValues order, not default(TEnum),
            // and an empty enumeration throws at this index.
            output = values[0];

            // A null or empty array leaves success false and output at the first member.
            if (value != null && value.GetLength(0) > 0)
            {
                bool success2 = false;

                long mask = 0;
                for (int i = 0; i < value.GetLength(0); i++)
                {
                    // Each entry may be a name or a number that Enum.Parse accepts, and it must
                    // map to a declared member; one bad entry fails the whole array.
                    if (!StringValueToLong(values, value[i], ignoreCase, out long found))
                    {
                        success2 = true;
                        break;
                    }
                    // Entries are combined with bitwise OR, so duplicates collapse: "A", "A" and
                    // "B" with A=1 and B=2 give 3.
                    mask |= found;
                }

                if (!success2)
                {
                    // The combined mask is validated once more, so for an enumeration without the
                    // flags attribute a combination of two members is rejected unless it is itself
                    // a member.
                    success = LongValueToEnum(mask, out output);
                }
            }

            return success;
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValueToInt<TEnum>(string value, bool ignoreCase, out int output)
          where TEnum : struct
        {
            return StringValueToInt(GetValues<TEnum>(), value, ignoreCase, out output);
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValueToInt<TEnum>(TEnum[] values, string value, bool ignoreCase, out int output)
          where TEnum : struct
        {
            bool success = false;

            output = 0;
            // Parsing must resolve to a declared member before conversion, and conversion succeeds
            // only for int-based enumerations.
            if (StringValueToEnum(values, value, ignoreCase, out TEnum found))
            {
                success = EnumToInt(found, out output);
            }

            return success;
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValueToLong<TEnum>(string value, bool ignoreCase, out long output)
          where TEnum : struct
        {
            return StringValueToLong(GetValues<TEnum>(), value, ignoreCase, out output);
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValueToLong<TEnum>(TEnum[] values, string value, bool ignoreCase, out long output)
          where TEnum : struct
        {
            bool success = false;

            output = 0;
            if (StringValueToEnum(values, value, ignoreCase, out TEnum found))
            {
                // This goes through EnumToLong, which reads the underlying integral value.
                success = EnumToLong(found, out output);
            }

            return success;
        }
        /// <summary>
        /// Converts the enumeration to a int.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumToConvert">The enumeration value.</param>
        /// <param name="output">The int form of the Enum</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully casted to an int, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool EnumToInt<TEnum>(TEnum enumToConvert, out int output)
         where TEnum : struct
        {
            bool success = false;

            output = 0;
            try
            {
                // Unboxing requires the boxed enum's underlying type to be int; any other
                // underlying type throws, the catch swallows it, and the method returns false with
                // output left at 0.
                output = (int)(object)enumToConvert;
                success = true;
            }
            catch
            {
            }
            return success;
        }
        /// <summary>
        /// Converts the enumeration to a long.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumToConvert">The enumeration value.</param>
        /// <param name="output">The long form of the Enum</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully casted to a long, otherwise <c>false</c>
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool EnumToLong<TEnum>(TEnum enumToConvert, out long output)
         where TEnum : struct
        {
            bool success = false;

            output = 0;
            try
            {
                // The value is converted through IConvertible, so any underlying integral type
                // works; a ulong-based value above long.MaxValue throws and the method returns
                // false.
                output = Convert.ToInt64(enumToConvert, CultureInfo.InvariantCulture);
                success = true;
            }
            catch
            {
            }
            return success;
        }
        /// <summary>
        /// Converts the int to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumToConvert">An int to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool IntValueToEnum<TEnum>(int enumToConvert, out TEnum output)
          where TEnum : struct
        {
            return IntValueToEnum(GetValues<TEnum>(), enumToConvert, out output);
        }
        /// <summary>
        /// Converts the int to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="enumToConvert">An int to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool IntValueToEnum<TEnum>(TEnum[] values, int enumToConvert, out TEnum output)
          where TEnum : struct
        {
            bool success = false;
            // Indexing throws IndexOutOfRangeException for an enumeration with no members, before
            // the try block, so the exception reaches the caller.
            output = values[0];
            try
            {
                Type structType = typeof(TEnum);
                // Enum.ToObject accepts any integer even when no member has that value; the checks
                // below decide whether it is accepted.
                TEnum possibleOutput = (TEnum)Enum.ToObject(structType, enumToConvert);
                bool isFlaggable = structType.GetCustomAttributes(false).OfType<FlagsAttribute>().Any();
                if (isFlaggable)
                {
                    // For a flags enumeration the value must be composed only of bits that some
                    // member defines; zero always passes because no bits remain.
                    if (HasNoFlagsLeft(values, enumToConvert))
                    {
                        output = possibleOutput;
                        success = true;
                    }
                }
                else
                {
                    // Without the flags attribute only an exact member value is accepted, so
                    // combinations of members are rejected here.
                    if (values.Contains(possibleOutput))
                    {
                        output = possibleOutput;
                        success = true;
                    }
                }
            }
            catch
            {
            }

            return success;
        }
        /// <summary>
        /// Converts the long to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="enumToConvert">An long to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool LongValueToEnum<TEnum>(long enumToConvert, out TEnum output)
          where TEnum : struct
        {
            return LongValueToEnum(GetValues<TEnum>(), enumToConvert, out output);
        }
        /// <summary>
        /// Converts the long to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="enumToConvert">An long to convert to an enumeration member.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        ///   <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool LongValueToEnum<TEnum>(TEnum[] values, long enumToConvert, out TEnum output)
          where TEnum : struct
        {
            bool success = false;
            // As with the int overload, this index lies outside the try block and throws for an
            // enumeration that declares no members.
            output = values[0];
            try
            {
                Type structType = typeof(TEnum);
                TEnum possibleOutput = (TEnum)Enum.ToObject(structType, enumToConvert);
                bool isFlaggable = structType.GetCustomAttributes(false).OfType<FlagsAttribute>().Any();
                if (isFlaggable)
                {
                    // The long is passed unchanged to the bit check, so with a flags enum every
                    // bit above the defined members makes the conversion fail.
                    if (HasNoFlagsLeft(values, enumToConvert))
                    {
                        output = possibleOutput;
                        success = true;
                    }
                }
                else
                {
                    if (values.Contains(possibleOutput))
                    {
                        output = possibleOutput;
                        success = true;
                    }
                }
            }
            catch
            {
            }

            return success;
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        /// <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        private static bool StringValueToEnum<TEnum>(string value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            return StringValueToEnum(GetValues<TEnum>(), value, ignoreCase, out output);
        }
        /// <summary>
        /// Converts the string to an enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">All enum values.</param>
        /// <param name="value">A String containing the name or value to convert.</param>
        /// <param name="ignoreCase">Indicates whether to perform a case-insensitive comparison when converting the string to an enumeration.</param>
        /// <param name="output">The enumeration value of the member value.</param>
        /// <returns>
        /// <c>true</c> if the members are successfully converted to an enumeration value, otherwise <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool StringValueToEnum<TEnum>(TEnum[] values, string value, bool ignoreCase, out TEnum output)
          where TEnum : struct
        {
            bool success = false;
            // Null, empty or unknown input is caught below, leaving this first member as the
            // output and returning false.
            output = values[0];
            try
            {
                // Enum.Parse also accepts numeric strings and comma-separated name lists; the
                // Contains check then keeps only results that are exactly declared members, so a
                // flag combination such as "A, B" fails here unless it is defined.
                TEnum enumValue = (TEnum)Enum.Parse(typeof(TEnum), value, ignoreCase);
                if (values.Contains(enumValue))
                {
                    output = enumValue;
                    success = true;
                }
            }
            catch
            {
            }

            return success;
        }
        /// <summary>
        /// Gets the string values of every flag possibility of the enum.
        /// </summary>
        /// <returns>
        /// The string values of the every flag option of the enum.
        /// </returns>
        private static string[] GetEnumStringValues<TEnum>()
          where TEnum : struct
        {
            return GetEnumStringValues(GetValues<TEnum>());
        }
        /// <summary>
        /// Gets the string values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">The possible flags.</param>
        /// <returns>
        /// The string values of the every flag option of the enum.
        /// </returns>
        private static string[] GetEnumStringValues<TEnum>(TEnum[] values)
          where TEnum : struct
        {
            List<string> sVals = new List<string>();

            for (int i = 0; i < values.GetLength(0); i++)
            {
                sVals.Add(values[i].ToString());
            }

            return sVals.ToArray();
        }
        /// <summary>
        /// Gets the long values of every flag possibility of the enum.
        /// </summary>
        /// <returns>
        /// The long values of the every flag option of the enum.
        /// </returns>
        private static long[] GetEnumLongValues<TEnum>()
          where TEnum : struct
        {
            return GetEnumLongValues(GetValues<TEnum>());
        }
        /// <summary>
        /// Gets the long values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">The possible flags.</param>
        /// <returns>
        /// The long values of the every flag option of the enum.
        /// </returns>
        private static long[] GetEnumLongValues<TEnum>(TEnum[] values)
          where TEnum : struct
        {
            List<long> sVals = new List<long>();

            for (int i = 0; i < values.GetLength(0); i++)
            {
                // Conversion goes through IConvertible, so any underlying integral type works; a
                // ulong-based value above long.MaxValue throws OverflowException.
                sVals.Add(Convert.ToInt64(values[i], CultureInfo.InvariantCulture));
            }

            return sVals.ToArray();
        }
        /// <summary>
        /// Gets the int values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The int values of the every flag option of the enum.
        /// </returns>
        private static int[] GetEnumIntValues<TEnum>()
          where TEnum : struct
        {
            return GetEnumIntValues(GetValues<TEnum>());
        }
        /// <summary>
        /// Gets the int values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="values">The possible flags.</param>
        /// <returns>
        /// The int values of the every flag option of the enum.
        /// </returns>
        private static int[] GetEnumIntValues<TEnum>(TEnum[] values)
          where TEnum : struct
        {
            List<int> sVals = new List<int>();

            for (int i = 0; i < values.GetLength(0); i++)
            {
                // Unboxing to int requires the underlying type of TEnum to be exactly int; any
                // other underlying type makes this throw, and the exception is not caught here.
                sVals.Add((int)(object)values[i]);
            }

            return sVals.ToArray();
        }
        /// <summary>
        /// Gets the enum values of every flag possibility of the enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <returns>
        /// The enum values of the every flag option for the enum.
        /// </returns>
        private static TEnum[] GetValues<TEnum>()
          where TEnum : struct
        {
            // Enum.GetValues returns values sorted by unsigned magnitude and includes every alias,
            // so members with the same value appear more than once.
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToArray();
        }

        /// <summary>
        /// Verifies that the generic type is an enumeration.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <exception cref="InvalidOperationException">Type TEnum is not an enum.</exception>
        private static void VerifyEnumType<TEnum>()
          where TEnum : struct
        {
            // The struct constraint cannot restrict TEnum to enumerations, so every public entry
            // point checks it at run time before any cast.
            if (!typeof(TEnum).IsEnum)
            {
                // The message is formatted with the current culture and a period is appended after
                // the localized text.
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Strings.StringXIsNotAnEnumeration, typeof(TEnum).Name) + ".");
            }
        }
    }
}
