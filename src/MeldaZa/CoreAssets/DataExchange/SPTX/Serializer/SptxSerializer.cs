/*
 * Turns an object graph into an SptxDocument tree by reflection. SerializeBlock walks each public
 * instance property and dispatches on its attributes. A property reference becomes a Property
 * entry and a table target becomes a Table2. Sibling and child blocks become nested Block2 nodes
 * through recursion, a table reference yields one table per inner array, and a parent block
 * contributes a node taken from a BlockContainer. Contract checks run as each type and property is
 * reached, so an invalid contract fails part-way through the walk. Comments come from
 * SptxCommentAttribute and appear only when the constructor flag allows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BlockAttributes;
using Helpers;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes;
using Validation;
using FilePosition = MeldaZa.CoreAssets.DataExchange.SPTX.Model.FilePosition;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    public sealed class SptxSerializer
    {
        /// <summary>
        /// When this is false, TryGetComment yields nothing, so no comment children are added
        /// anywhere.
        /// </summary>
        private readonly bool _generateComments;

        public SptxSerializer(bool generateComments = true) => _generateComments = generateComments;

        /// <summary>
        /// T is the static type, not document.GetType(), so the attributes on the declared type
        /// drive the output. The caller names the root block.
        /// </summary>
        public SptxDocument Serialize<T>(T document, string name) where T : class
        {
            Type type = typeof(T);
            var rootBlock = SerializeBlock(type, document, name);
            return new SptxDocument { Root = rootBlock };
        }
        
        private Block2 SerializeBlock(Type type, object instance, string name)
        {
            // This runs for every nested type as well, because SerializeBlock recurses for sibling
            // and child blocks.
            Utilities.ContractValidationHelper.ValidateDataContract(type, SerializationTypes.nodeTypes);
            var block = new Block2(new MeldaZa.CoreAssets.DataExchange.SPTX.Model.Identifier(name, FilePosition.Empty));
            foreach (var property in type.GetProperties(SerializationTypes.publicInstanceBindingFlags))
            {
                // Rejects a property that has more than one attribute whose type is in
                // SerializationTypes.nodeTypes.
                Utilities.ContractValidationHelper.ValidateSingleDataMember(type, property);
                // MarkerAttribute lets a null table, sibling block or child block be skipped
                // instead of throwing. The continue also skips the remaining checks for that
                // property, but property references ignore this flag.
                bool optional = property.GetCustomAttribute<MarkerAttribute>() != null;
                var propertyAttribute = property.GetCustomAttribute<PropertyRefAttribute>();
                if (propertyAttribute != null)
                {
                    string entryName = propertyAttribute.PropertyName;
                    var property1 = SerializeProperty(entryName, type, property, instance);
                    block.Children.Add(property1);
                }

                var tableAttribute = property.GetCustomAttribute<TableTargetAttribute>();
                if (tableAttribute != null)
                {
                    Utilities.ContractValidationHelper.ValidatePublicSetter(type, property);
                    Utilities.ContractValidationHelper.ValidateArray(type, property);
                    string tableName = tableAttribute.TableName;
                    // ValidateArray has just confirmed an array type, so this is the row type.
                    Type entryType = property.PropertyType.GetElementType();
                    object propertyValue = property.GetValue(instance);
                    if (propertyValue == null)
                    {
                        if (optional)
                            continue;
                        throw new InvalidDataException($"Could not find table `{tableName}` in the block `{name}`.");
                    }
                    var tableBlock = SerializeTable(entryType, propertyValue, tableName);
                    // The comments are inserted at index 0 so that they precede the table's
                    // existing children.
                    if (TryGetComment(property, out var comments))
                        tableBlock.Children.InsertRange(0, comments);
                    block.Children.Add(tableBlock);
                }

                SiblingBlockAttribute blockAttribute = property.GetCustomAttribute<SiblingBlockAttribute>();
                if (blockAttribute != null)
                {
                    string blockName = blockAttribute.BlockName;
                    Type propertyType = property.PropertyType;
                    object propertyValue = property.GetValue(instance);
                    if (propertyValue == null)
                    {
                        if (optional)
                            continue;
                        throw new InvalidDataException($"Could not find block `{blockName}` in the block `{name}`.");
                    }
                    // The recursion uses the property's declared type, not the runtime type of the
                    // value.
                    var childBlock = SerializeBlock(propertyType, propertyValue, blockName);
                    if (TryGetComment(property, out var comments))
                        childBlock.Children.InsertRange(0, comments);
                    block.Children.Add(childBlock);
                }

                TableRefAttribute arrayBlockAttribute = property.GetCustomAttribute<TableRefAttribute>();
                if (arrayBlockAttribute != null)
                {
                    // Yields one table per inner array, all with the same table name, and adds
                    // them as siblings in this block.
                    var blocks = SerializeInnerArrayTable(arrayBlockAttribute, type, property, instance);
                    block.Children.AddRange(blocks);
                }

                ChildBlockAttribute innerBlockAttribute = property.GetCustomAttribute<ChildBlockAttribute>();
                if (innerBlockAttribute != null)
                {
                    // Null is handled here because SerializeInnerBlock casts and enumerates the
                    // value directly.
                    if (property.GetValue(instance) == null)
                    {
                        if (optional)
                            continue;
                        throw new InvalidDataException($"Could not find inner array block `{innerBlockAttribute.BlockName}` in the block `{name}`.");
                    }
                    var blocks = SerializeInnerBlock(innerBlockAttribute, type, property, instance);
                    block.Children.AddRange(blocks);
                }

                ParentBlockAttribute nodeAttribute = property.GetCustomAttribute<ParentBlockAttribute>();
                if (nodeAttribute != null)
                {
                    // Only a BlockContainer that reports a serialized node adds a child. Null or
                    // any other value adds nothing and does not throw.
                    var nodeProperty = property.GetValue(instance) as BlockContainer;
                    if (nodeProperty != null && nodeProperty.TryGetSerializedNode(out var node))
                        block.Children.Add(node);
                }
            }

            return block;
        }

        private MeldaZa.CoreAssets.DataExchange.SPTX.Model.Property SerializeProperty(string entryName, Type type, PropertyInfo property, object instance)
        {
            Utilities.ContractValidationHelper.ValidatePublicSetter(type, property);
            Utilities.ContractValidationHelper.ValidateDataType(type, property);

            // The value is read only after both checks pass, so ValueFactory.ToValue sees simple
            // or simple-union property types.
            object propertyValue = property.GetValue(instance);
            var nameIdentifier = new MeldaZa.CoreAssets.DataExchange.SPTX.Model.Identifier(entryName, FilePosition.Empty);
            var nameValue = ValueFactory.ToValue(propertyValue);
            var p = new MeldaZa.CoreAssets.DataExchange.SPTX.Model.Property(nameIdentifier, nameValue);
            if (TryGetComment(property, out var comments))
                p.Children.InsertRange(0, comments);
            return p;
        }

        private Table2 SerializeTable(Type type, object instance, string name)
        {
            // The row type is checked against the column attribute alone, not against the node
            // attributes.
            Utilities.ContractValidationHelper.ValidateDataContract(type, new[] { typeof(SptxColumnAttribute) });
            var properties = type.GetProperties(SerializationTypes.publicInstanceBindingFlags);
            var columns = new List<MeldaZa.CoreAssets.DataExchange.SPTX.Model.Identifier>();
            var columnProperties = new List<PropertyInfo>();
            var comments = new List<MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment>();
            // This is the width of the longest quoted column name among commented columns, and 0
            // when there are none, through FirstOrDefault. For example, if the quoted names
            // measure 3 and 6, every column comment is padded to 6. Uncommented columns don't
            // count.
            int nameLength = properties
                .Where(p => p.GetCustomAttributes<SptxCommentAttribute>().Any())
                .Select(p => p.GetCustomAttribute<SptxColumnAttribute>())
                .Where(a => a != null)
                .Select(a => StringHelpers.Quote(a.ColumnName).Length)
                .OrderByDescending(l => l)
                .FirstOrDefault();

            foreach (var property in properties)
            {
                var columnAttribute = property.GetCustomAttribute<SptxColumnAttribute>();
                if (columnAttribute == null) continue;
                Utilities.ContractValidationHelper.ValidateDataType(type, property);
                string columnName = columnAttribute.ColumnName;
                var p = new MeldaZa.CoreAssets.DataExchange.SPTX.Model.Identifier(columnName, FilePosition.Empty);
                columns.Add(p);
                // columnProperties keeps the same order as columns, so each row's values line up
                // with the header.
                columnProperties.Add(property);
                if (!TryGetComment(property, out var ps)) continue;
                foreach (var comment in ps)
                    comments.Add(comment.WithPaddedColumn(columnName, nameLength));
            }
            
            var rows = new List<TableRow>();
            // Rows are read through IEnumerable<object>, which arrays of reference types satisfy.
            foreach (var entry in (IEnumerable<object>)instance)
            {
                var values = new List<MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values.Value>();
                foreach (var property in columnProperties)
                {
                    // Every column is written for every row, in header order. An empty collection
                    // yields a header with no rows.
                    var value = ValueFactory.ToValue(property.GetValue(entry));
                    values.Add(value);
                }
                var row = new TableRow(values);
                rows.Add(row);
            }

            var nameId = new MeldaZa.CoreAssets.DataExchange.SPTX.Model.Identifier(name, FilePosition.Empty);
            var columnNames = new TableHeader2(columns);
            return new Table2(nameId, columnNames, rows, comments);
        }

        private List<Table2> SerializeInnerArrayTable(TableRefAttribute _, Type type, PropertyInfo property, object instance)
        {
            Utilities.ContractValidationHelper.ValidatePublicSetter(type, property);
            Utilities.ContractValidationHelper.ValidateArrayOfArrays(type, property);
            var tables = new List<Table2>();

            string tableName = _.TableName;
            // ValidateArrayOfArrays has just confirmed the shape, so two GetElementType calls
            // reach the row type.
            var entryType = property.PropertyType.GetElementType().GetElementType();
            var propertyValue = (IEnumerable<object>)property.GetValue(instance);
            foreach (object entry in propertyValue)
            {
                var table = SerializeTable(entryType, entry, tableName);
                // The property's comments are repeated on every table produced, not only on the
                // first.
                if (TryGetComment(property, out var comments))
                    table.Children.InsertRange(0, comments);
                tables.Add(table);
            }

            return tables;
        }

        private List<Block2> SerializeInnerBlock(ChildBlockAttribute _, Type type, PropertyInfo property, object instance)
        {
            Utilities.ContractValidationHelper.ValidatePublicSetter(type, property);
            Utilities.ContractValidationHelper.ValidateArray(type, property);
            var nodes = new List<Block2>();

            string tableName = _.BlockName;
            var entryType = property.PropertyType.GetElementType();
            var propertyValue = (IEnumerable<object>)property.GetValue(instance);
            foreach (object entry in propertyValue)
            {
                var block = SerializeBlock(entryType, entry, tableName);
                // As with tables, each block produced from the array gets its own copy of the
                // property's comments at the front.
                if (TryGetComment(property, out var comments))
                    block.Children.InsertRange(0, comments);
                nodes.Add(block);
            }

            return nodes;
        }

        /// <summary>
        /// Returns false with null comments when generation is off. Otherwise it returns true only
        /// if the property has at least one SptxCommentAttribute, and GetComment turns each one
        /// into a Comment.
        /// </summary>
        private bool TryGetComment(PropertyInfo property, out MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment[] comments)
        {
            if (!_generateComments)
            {
                comments = null;
                return false;
            }
            var commentAttributes = property.GetCustomAttributes<SptxCommentAttribute>();
            comments = commentAttributes.Select(a => a.GetComment()).ToArray();
            return comments.Any();
        }
    }
}
