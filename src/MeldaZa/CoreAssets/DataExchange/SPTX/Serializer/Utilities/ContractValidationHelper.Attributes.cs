using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities
{
    internal static partial class ContractValidationHelper
    {
        /// <summary>
        /// A data contract needs a parameterless constructor and may use only the given data
        /// attributes.
        /// </summary>
        public static void ValidateDataContract(Type type, Type[] allowedAttributes)
        {
            ValidateParameterlessConstructor(type);
            ValidateAttributeUsage(type, allowedAttributes);
        }

        /// <summary>
        /// A property may carry only the given data attributes: a block uses node attributes, a
        /// table row only column attributes.
        /// </summary>
        public static void ValidateAttributeUsage(Type type, Type[] allowedAttributes)
        {
            var dataAttributes = SerializationTypes.nodeTypes.Concat(new[] { typeof(SptxColumnAttribute) }).ToArray();

            foreach (var property in type.GetProperties(SerializationTypes.publicInstanceBindingFlags))
            {
                var misplaced = property.GetCustomAttributes()
                    .Select(a => a.GetType())
                    .FirstOrDefault(t => dataAttributes.Contains(t) && !allowedAttributes.Contains(t));

                if (misplaced != null)
                    throw new InvalidDataContractException($"Property `{property.Name}` of data contract `{type.Name}` has attribute `{misplaced.Name}` that is not allowed here.");
            }
        }
    }
}
