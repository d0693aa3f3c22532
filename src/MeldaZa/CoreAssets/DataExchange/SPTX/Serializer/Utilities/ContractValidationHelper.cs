/*
 * Checks the properties of a data contract before the serializer reads them. Each failure throws
 * InvalidDataContractException naming the property and the type. The checks are independent, and
 * the caller chooses which to run, for example public setter plus array shape for tables, or
 * public setter plus simple type for entries.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Helpers;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities
{
    internal static partial class ContractValidationHelper
    {
        public static void ValidateSingleDataMember(Type type, PropertyInfo property)
        {
            var attributes = property.GetCustomAttributes();
            // Counts attribute instances whose exact runtime type is listed, so a subclass of a
            // listed attribute does not count.
            int dataAttributes = attributes.Count(a => SerializationTypes.nodeTypes.Contains(a.GetType()));

            if (dataAttributes > 1)
                throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` has too many data member attributes.");
        }
        
        public static void ValidateParameterlessConstructor(Type type)
        {
            // GetConstructor(Type.EmptyTypes) finds only a public parameterless constructor.
            var noArgConstructor = type.GetConstructor(Type.EmptyTypes);
            if (noArgConstructor == null)
                throw new InvalidDataContractException($"Data contract `{type.Name}` does not have the parameterless constructor.");
        }
        
        public static void ValidatePublicSetter(Type type, PropertyInfo property)
        {
            // GetSetMethod without arguments returns only a public setter, so a private or missing
            // set fails.
            var setter = property.GetSetMethod();
            
            if (setter == null)
                throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` does not have public accessors.");
        }
        
        public static void ValidateDataType(Type type, PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            bool isSimple = IsSimpleType(propertyType) || IsSimpleUnionType(propertyType);
            if (!isSimple)
                throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` has unsupported data type.");
        }

        public static void ValidateArray(Type type, PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            // Any array type passes here, jagged ones included, since GetElementType is non-null
            // for every array.
            if (!propertyType.IsArray || propertyType.GetElementType() == null)
                throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` should be an array.");
        }

        public static void ValidateArrayOfArrays(Type type, PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            if (!propertyType.IsArray || propertyType.GetElementType() == null || !propertyType.GetElementType().IsArray)
                throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` should be an array of arrays.");
        }

        private static bool IsSimpleType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable is unwrapped first, so int? or a nullable enum counts as simple when the
            // underlying type does.
            return SerializationTypes.primitiveTypes.Contains(type) || type.IsEnum;
        }

        private static bool IsSimpleUnionType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Both Either arguments must pass IsSimpleType, and each of them is unwrapped from
            // Nullable there.
            return TypeHelper.IsEitherType(type) &&
                   type.GetGenericArguments().All(IsSimpleType);
        }
    }
}
