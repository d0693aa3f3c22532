/*
 * Describes which values a type accepts, for generated comments. GetValidValues unwraps Nullable
 * and then lists the quoted enum display names, or recurses into both type arguments of an Either,
 * or falls back to the lower-cased type name. It appends "empty" when the type was nullable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unions;
using Validation;

namespace Helpers
{
    internal static class TypeHelper
    {
        public static bool IsEitherType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsGenericType && type.IsConstructedGenericType && type.GetGenericTypeDefinition() == typeof(Either<,>);
        }

        public static IList<string> GetValidValues(Type type)
        {
            bool isNullable = Nullable.GetUnderlyingType(type) != null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            var items = new List<string>();
            
            if (type.IsEnum)
            {
                var enumNames = MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities.EnumSerializationHelper.EnumerateDisplayNames(type)
                    .Select(StringHelpers.Quote);
                items.AddRange(enumNames);
            }
            else if (IsEitherType(type))
            {
                var enumNames = type.GetGenericArguments()
                    .SelectMany(GetValidValues);
                items.AddRange(enumNames);
            }
            else
            {
                items.Add(type.Name.ToLowerInvariant());
            }

            if (isNullable)
                items.Add("empty");
            return items;
        }
        
        public static bool IsValidValue(Type type, string value) =>
            MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities.EnumSerializationHelper.IsDefinedName(type, value);
    }
}
