/*
 * Builds an object of type T from a parsed SPTX root block by reflection. DeserializeRoot checks
 * the root name, then DeserializeBlock walks the public instance properties of the target type. It
 * fills each one from a matching property, table, inner block, repeated tables, repeated blocks or
 * container, recursing through DeserializeTable, DeserializeTableArrays and DeserializeBlockArray.
 * CanDeserialize decides whether a value's kind fits the property type, GetClrValue converts it,
 * and mismatches become ParseException at the value's position. Every consumed node is added to
 * the shared foundNodes set, which the optional unknown-node scan reads only after the whole walk
 * has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BlockAccessors;
using BlockAttributes;
using Helpers;
using SptxLoading;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;
using Validation;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    /// <summary>
    /// This class deserializes an SPTX block to an object instantiated from a
    /// class decorated with SPTX attributes
    /// </summary>
    internal sealed class Deserializer
    {
        /// <summary>
        /// Collects every block, table and matched property consumed while walking the tree.
        /// Nothing in this class clears it, so nodes from earlier DeserializeRoot calls on the same
        /// instance stay in it.
        /// </summary>
        private readonly HashSet<Node> foundNodes = new HashSet<Node>();
        /// <summary>
        /// Holds the blocks reached through a BlockContainer property. Each one is also added to
        /// foundNodes, and both sets go to the unknown-node scan.
        /// </summary>
        private readonly HashSet<Node> containerNodes = new HashSet<Node>();

        /// <exception cref="ParseException">
        /// The name of the root block doesn't match the expected one.
        /// </exception>
        public T DeserializeRoot<T>(Block2 rootBlock, RootBlockOptions options) where T : class, new()
        {
            var type = typeof(T);

            // The comparison ignores case, so a root named `settings` matches an expected
            // `SETTINGS`. The check runs before any object is created.
            if (!StringHelpers.EqualsIgnoreCase(rootBlock.Name.Name, options.RootBlockName))
            {
                throw new ParseException(
                    $"Invalid root block name, expected `{options.RootBlockName}`, got `{rootBlock.Name.Name}`",
                    rootBlock.Name.Position);
            }

            // DeserializeBlock creates its result with Activator.CreateInstance(typeof(T)), so
            // this cast always matches.
            var result = (T)DeserializeBlock(type, rootBlock);

            // The scan must follow DeserializeBlock, because foundNodes and containerNodes are
            // only complete once the recursion has returned.
            if (options.CheckForUnknownNodes)
            {
                UnrecognizedNodesHelper.FindUnrecognizedNodes(rootBlock, foundNodes, containerNodes);
            }

            return result;
        }

        /// <summary>
        /// Checks if the CLR type is able to is deserialized from corresponding value
        /// </summary>
        private static bool CanDeserialize(PropertyInfo property, Value value)
        {
            // Unwrapping Nullable lets an int? property accept an integer value exactly as an int
            // property would. The raw property type is still used for the empty-value rule below.
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

            // String
            if (value is Sptx.ValueTypes.StringValue && type == typeof(string))
            {
                return true;
            }

            // Integer to Int
            if (value is Sptx.ValueTypes.IntegerValue && type == typeof(int))
            {
                return true;
            }

            // Integer to Double
            if (value is Sptx.ValueTypes.IntegerValue && type == typeof(double))
            {
                return true;
            }

            // Number to Double
            if (value is Sptx.ValueTypes.DoubleValue && type == typeof(double))
            {
                return true;
            }

            // Boolean
            if (value is Sptx.ValueTypes.BooleanValue && type == typeof(bool))
            {
                return true;
            }

            // Enum
            if (value is Sptx.ValueTypes.StringValue stringValue && TypeHelper.IsValidValue(type, stringValue.Value))
            {
                return true;
            }

            // Empty value to Nullable
            if (value is Sptx.ValueTypes.EmptyValue2 && Nullable.GetUnderlyingType(property.PropertyType) != null)
            {
                return true;
            }

            // Oneof
            return TypeHelper.IsEitherType(type) && OneOfSerializationHelper.MatchesOneOfType(value, type);
        }

        /// <summary>
        /// Gets CLR value from the SPTX value
        /// </summary>
        /// <exception cref="ParseException">
        /// Type <paramref name="type"/> is enum and value <paramref name="value"/> doesn't match
        /// any enum member. - or -
        /// Type <paramref name="type"/> is type of oneof and value <paramref
        /// name="value"/> doesn't match any of possible Value types.
        /// </exception>
        private static object GetClrValue(Type type, Value value)
        {
            // Pretend null is not a distinct state, but rather the absence of a
            // value.
            // This also lets us not handle the situations where a value can be
            // set directly, or through its Nullable parent.
            var underlyingType = Nullable.GetUnderlyingType(type);
            // For Nullable<T>, the value is converted for T and then the result is forwarded. A
            // null inner result is returned as null, and DeserializeProperty then leaves the
            // property unset.
            if (underlyingType != null)
            {
                var underlyingValue = GetClrValue(underlyingType, value);

                if (underlyingValue == null)
                {
                    return null;
                }

                // boxing a Nullable value is the same as boxing the value itself
                return Convert.ChangeType(underlyingValue, underlyingType);
            }

            // Enums are read only from string values and are matched by display name rather than
            // by member name.
            if (type.IsEnum && value is Sptx.ValueTypes.StringValue stringValue)
            {
                return ParseEnum(type, stringValue);
            }

            if (TypeHelper.IsEitherType(type))
            {
                return CreateOneOf(type, value);
            }

            // Strings, integers, doubles and booleans return the raw value. Callers run
            // CanDeserialize first, so the value kind already fits the property type.
            return value.GetUnderlyingValue();
        }

        private static object ParseEnum(Type type, Sptx.ValueTypes.StringValue value)
        {
            try
            {
                // Any exception from the helper is replaced by a ParseException that lists the
                // valid values and points at the value's position.
                return EnumSerializationHelper.ParseByDisplayName(type, value.Value);
            }
            catch (Exception)
            {
                throw CreateUnexpectedValueError(type, value);
            }
        }

        private static object CreateOneOf(Type type, Value value)
        {
            try
            {
                // As with enums, any failure to build the oneof becomes a ParseException at the
                // value's position.
                return OneOfSerializationHelper.CreateOneOfValue(type, value);
            }
            catch (Exception)
            {
                throw CreateUnexpectedValueError(type, value);
            }
        }

        /// <summary>
        /// Builds the error but does not throw it, so callers write `throw
        /// CreateUnexpectedValueError(...)`. For a type with valid values A and B, the value `C`
        /// gives "Unexpected value `C`, expected A or B". An empty value gives "Unexpected empty
        /// value, expected A or B".
        /// </summary>
        private static Exception CreateUnexpectedValueError(Type type, Value value)
        {
            var validValues = TypeHelper.GetValidValues(type);
            var expected = string.Join(" or ", validValues);
            var actual = value.GetUnderlyingValue();

            var msg =
                $"{(value is Sptx.ValueTypes.EmptyValue2 ? "Unexpected empty value" : $"Unexpected value `{actual}`")}, expected {expected}";

            return new ParseException(msg, value.Position);
        }

        /// <summary>
        /// Recursively deserializes a SPTX block object
        /// </summary>
        /// <exception cref="ParseException">
        /// A required table or block is missing in <paramref name="block"/>, or occurs
        /// more than once.
        /// </exception>
        private object DeserializeBlock(Type type, Block2 block)
        {
            ContractValidationHelper.ValidateParameterlessConstructor(type);

            ContractValidationHelper.ValidateAttributeUsage(type, SerializationTypes.nodeTypes);

            // The block is marked found before its members are read. A block whose type has no
            // attributed properties still counts as recognized.
            foundNodes.Add(block); // mark block as found
            var result = Activator.CreateInstance(type);

            // Properties are handled in reflection order. A property attribute or a table
            // attribute excludes the other branches. In the else branch the four checks are
            // independent, so each attribute present sets the property in turn.
            foreach (var property in type.GetProperties(SerializationTypes.publicInstanceBindingFlags))
            {
                ContractValidationHelper.ValidateSingleDataMember(type, property);

                // A MarkerAttribute makes a missing property, table, inner block or contained
                // block acceptable instead of an error. Repeated tables and repeated blocks accept
                // zero matches either way.
                var isOptional = property.GetCustomAttribute<MarkerAttribute>() != null;

                // Property
                if (property.GetCustomAttribute<PropertyRefAttribute>() is { } propertyAttribute)
                {
                    var propertyName = propertyAttribute.PropertyName;
                    var propertyValue = DeserializeProperty(propertyName, property, block, type, isOptional);

                    // A null result means an optional property was missing or an empty value was
                    // read. The property keeps whatever value the constructor or initializer gave
                    // it.
                    if (propertyValue != null)
                    {
                        property.SetValue(result, propertyValue);
                    }
                }
                // Table
                else if (property.GetCustomAttribute<TableTargetAttribute>() is { } tableAttribute)
                {
                    ContractValidationHelper.ValidatePublicSetter(type, property);
                    ContractValidationHelper.ValidateArray(type, property);

                    var tableName = tableAttribute.TableName;
                    // All case-insensitive matches are gathered, not just the first, so duplicates
                    // can be reported.
                    var tables = block.Tables.Where(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, tableName)).ToList();

                    if (!tables.Any())
                    {
                        if (isOptional)
                        {
                            // A missing optional table leaves the property at its initial value
                            // rather than setting an empty array.
                            continue;
                        }

                        throw new ParseException(
                            $"Could not find table `{tableName}` in the block `{block.Name.Name}`",
                            block.Name.Position);
                    }

                    // A duplicate table is an error even when the property is optional.
                    if (tables.Count > 1)
                    {
                        throw new ParseException(
                            $"Found more than one occurrence of table `{tableName}` in the block `{block.Name.Name}`",
                            block.Name.Position);
                    }

                    // For a property of type Row[], GetElementType gives Row, the type used for
                    // each table row.
                    var rowType = property.PropertyType.GetElementType();
                    var rows = DeserializeTable(rowType, tables[0]);

                    property.SetValue(result, rows);
                }
                else
                {
                    // Inner Block
                    if (property.GetCustomAttribute<SiblingBlockAttribute>() is { } blockAttribute)
                    {
                        ContractValidationHelper.ValidatePublicSetter(type, property);

                        var blockName = blockAttribute.BlockName;
                        var blockType = property.PropertyType;
                        // Inner blocks follow the same rules as single tables: match without case,
                        // reject when missing unless optional, and always reject duplicates.
                        var innerBlocks = block.InnerBlocks.Where(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, blockName)).ToList();

                        if (!innerBlocks.Any())
                        {
                            if (isOptional)
                            {
                                continue;
                            }

                            throw new ParseException(
                                $"Could not find block `{blockName}` in the block `{block.Name.Name}`",
                                block.Name.Position);
                        }

                        if (innerBlocks.Count > 1)
                        {
                            throw new ParseException(
                                $"Found more than one occurrence of block `{blockName}` in the block `{block.Name.Name}`",
                                block.Name.Position);
                        }

                        // The recursive call marks the inner block found and builds it with the
                        // property's declared type.
                        var innerBlockValue = DeserializeBlock(blockType, innerBlocks[0]);
                        property.SetValue(result, innerBlockValue);
                    }

                    // Repeated Inner Table
                    if (property.GetCustomAttribute<TableRefAttribute>() is { } tableArrayAttribute)
                    {
                        // Zero matching tables give an empty array rather than null, so the
                        // property is always assigned.
                        var tableArrays = DeserializeTableArrays(tableArrayAttribute, property, block, type);
                        property.SetValue(result, tableArrays);
                    }

                    // Repeated Inner Block
                    if (property.GetCustomAttribute<ChildBlockAttribute>() is { } blockArrayAttribute)
                    {
                        // As with table arrays, zero matching blocks give an empty array.
                        var blockArray = DeserializeBlockArray(blockArrayAttribute, property, block, type);
                        property.SetValue(result, blockArray);
                    }

                    if (property.GetCustomAttribute<ParentBlockAttribute>() is { } parentAttribute)
                    {
                        ContractValidationHelper.ValidateParameterlessConstructor(property.PropertyType);

                        // A fresh container is created for each object. If the property type is
                        // not a BlockContainer, the property is left unset and nothing is marked
                        // found.
                        if (Activator.CreateInstance(property.PropertyType) is BlockContainer container)
                        {
                            // The container receives the parent block. The named block is then
                            // looked up separately, with isOptional passed through.
                            container.Initialize(block);
                            var containedBlock = BlockLookup.FindBlock(block, parentAttribute.BlockName, isOptional);

                            // When the lookup gives no block, nothing is marked, but the container
                            // is still assigned to the property.
                            if (containedBlock != null)
                            {
                                // Only the contained block node itself is recorded; its own
                                // members are not walked here. Recording it in containerNodes as
                                // well keeps it apart from blocks that were deserialized.
                                foundNodes.Add(containedBlock);
                                containerNodes.Add(containedBlock);
                            }

                            property.SetValue(result, container);
                        }
                    }
                }
            }

            return result;
        }

        /// <exception cref="ParseException">
        /// The property is missing in <paramref name="block"/>, or its value can't be
        /// converted to the type of <paramref name="property"/>.
        /// </exception>
        private object DeserializeProperty(string propertyName, PropertyInfo property, Block2 block, Type type, bool isOptional)
        {
            ContractValidationHelper.ValidatePublicSetter(type, property);
            ContractValidationHelper.ValidateDataType(type, property);

            // The first case-insensitive match wins. Any later property with the same name is
            // neither checked nor marked found.
            var sptxProperty = block.Properties.FirstOrDefault(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, propertyName));

            if (sptxProperty == null)
            {
                if (isOptional)
                {
                    return null;
                }

                throw new ParseException(
                    $"Could not find property `{propertyName}` in the block `{block.Name.Name}`",
                    block.Name.Position);
            }

            // The kind check runs before the node is marked found, so a rejected value throws
            // without being recorded.
            if (!CanDeserialize(property, sptxProperty.Value))
            {
                throw CreateUnexpectedValueError(property.PropertyType, sptxProperty.Value);
            }

            foundNodes.Add(sptxProperty);
            // The declared property type, which may be Nullable, is passed so GetClrValue can
            // unwrap it itself.
            return GetClrValue(property.PropertyType, sptxProperty.Value);
        }

        /// <summary>
        /// Deserializes an SPTX table object
        /// </summary>
        /// <exception cref="ParseException">
        /// A column is missing in <paramref name="table"/>, or one of its values can't be
        /// converted.
        /// </exception>
        private object DeserializeTable(Type rowType, Table2 table)
        {
            ContractValidationHelper.ValidateParameterlessConstructor(rowType);

            ContractValidationHelper.ValidateAttributeUsage(
                rowType,
                new[] { typeof(SptxColumnAttribute) }
            );

            // The table is marked found before its header is checked, so even a table with no
            // header counts as recognized.
            foundNodes.Add(table);

            // Without a header the result is an empty array, and the attributed columns are not
            // required to exist.
            if (!table.TryGetHeader(out var header))
            {
                // Dynamic column definition is empty
                return Array.CreateInstance(rowType, 0);
            }

            var properties = rowType.GetProperties(SerializationTypes.publicInstanceBindingFlags);

            var columns = new Dictionary<string, object[]>();

            foreach (var property in properties)
            {
                // Properties without a column attribute are skipped and keep their initial values
                // in every row.
                if (property.GetCustomAttribute<SptxColumnAttribute>() is not { } columnAttribute)
                {
                    continue;
                }

                ContractValidationHelper.ValidateDataType(rowType, property);

                var columnName = columnAttribute.ColumnName;

                // Every attributed column must exist in the table; missing columns are never
                // optional.
                if (!table.TryGetColumn(columnName, out _, out var columnValues))
                {
                    throw new ParseException(
                        $"Could not find column `{columnName}` in the table `{table.Name.Name}`",
                        table.Name.Position);
                }

                var values = new List<object>();

                // Values are converted one whole column at a time, with the same kind check and
                // error as single properties.
                foreach (var columnValue in columnValues)
                {
                    if (!CanDeserialize(property, columnValue))
                    {
                        throw CreateUnexpectedValueError(property.PropertyType, columnValue);
                    }

                    var value = GetClrValue(property.PropertyType, columnValue);
                    values.Add(value);
                }

                // The key is the CLR property name, not the column name, so
                // rowType.GetProperty(name) can find the property when rows are built.
                columns.Add(property.Name, values.ToArray());
            }

            // The row count comes from the first converted column. For example, columns holding 3
            // values each give an array of 3 rows.
            var rowCount = columns.First().Value.Length;
            var rows = Array.CreateInstance(rowType, rowCount);

            // Builds row i by taking the i-th value from every column, which turns the column
            // lists into rows.
            for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                var row = Activator.CreateInstance(rowType);

                foreach (var column in columns)
                {
                    var name = column.Key;
                    var value = column.Value[rowIndex];

                    var rowProperty = rowType.GetProperty(name);
                    rowProperty.SetValue(row, value);
                }

                rows.SetValue(row, rowIndex);
            }

            return rows;
        }

        private object DeserializeTableArrays(TableRefAttribute attribute, PropertyInfo property, Block2 block, Type type)
        {
            ContractValidationHelper.ValidatePublicSetter(type, property);
            ContractValidationHelper.ValidateArrayOfArrays(type, property);

            var tableName = attribute.TableName;
            // For a property of type Row[][], arrayType is Row[] and rowType is Row.
            var arrayType = property.PropertyType.GetElementType();
            var rowType = arrayType.GetElementType();
            var tables = block.Tables.Where(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, tableName)).ToList();
            // The array has one element per matching table, in document order. With no matches it
            // is empty.
            var result = Array.CreateInstance(arrayType, tables.Count);

            for (var index = 0; index < result.Length; index++)
            {
                var rows = DeserializeTable(rowType, tables[index]);
                result.SetValue(rows, index);
            }

            return result;
        }

        private object DeserializeBlockArray(ChildBlockAttribute attribute, PropertyInfo property, Block2 block, Type type)
        {
            ContractValidationHelper.ValidatePublicSetter(type, property);
            ContractValidationHelper.ValidateArray(type, property);

            var blockName = attribute.BlockName;
            var elementType = property.PropertyType.GetElementType();
            var innerBlocks = block.InnerBlocks.Where(x => StringHelpers.EqualsIgnoreCase(x.Name.Name, blockName)).ToList();
            // The array has one element per matching inner block, in document order, and each
            // element is built by a recursive DeserializeBlock call.
            var result = Array.CreateInstance(elementType, innerBlocks.Count);

            for (var index = 0; index < result.Length; index++)
            {
                var element = DeserializeBlock(elementType, innerBlocks[index]);
                result.SetValue(element, index);
            }

            return result;
        }
    }
}
