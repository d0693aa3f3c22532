/*
 * Gathers the column and property names that a type's data contract exposes, walking its public
 * properties by reflection and descending into nested types. AddProperties fills one shared list
 * recursively, and CollectColumnNames removes duplicates at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BlockAttributes;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes;
using IP = System.Reflection.PropertyInfo;

namespace Helpers
{
    internal static class PropertyNameCollector
    {
        public static List<string> CollectColumnNames(Type type)
        {
            var result = new List<string>();
            AddProperties(type.GetProperties(), result);
            // Distinct keeps the first occurrence, so a name reached through several nested types
            // appears once.
            return result.Distinct().ToList();
        }
        
        private static void AddProperties(IP[] properties, ICollection<string> result)
        {
            foreach (var property in properties)
            {
                // A sibling block adds no name itself. Its type's properties are merged in as if
                // they were declared here.
                if (property.GetCustomAttribute<SiblingBlockAttribute>() != null)
                {
                    AddProperties(property.PropertyType.GetProperties(), result);
                    continue;
                }

                // Child blocks and table targets are arrays, so the else branch walks their
                // element type instead.
                if (property.GetCustomAttribute<ChildBlockAttribute>() == null
                    && property.GetCustomAttribute<TableTargetAttribute>() == null)
                {
                    if (property.GetCustomAttribute<TableRefAttribute>() != null)
                    {
                        // A table reference is an array of arrays, so GetElementType is applied
                        // twice to reach the row type.
                        AddProperties(property.PropertyType.GetElementType().GetElementType().GetProperties(), result);
                        continue;
                    }
                    var columnAttribute = property.GetCustomAttribute<SptxColumnAttribute>();
                    var propertyAttribute = property.GetCustomAttribute<PropertyRefAttribute>();
                    // One property can contribute both a column name and a property name.
                    if (columnAttribute != null)
                        result.Add(columnAttribute.ColumnName);
                    if (propertyAttribute != null)
                        result.Add(propertyAttribute.PropertyName);
                }
                else
                {
                    AddProperties(property.PropertyType.GetElementType().GetProperties(), result);
                }
            }
        }
    }
}
