/*
 * Translates between definition property names and CSV column names declared with
 * CSVColumnNameAttribute, in both directions, and returns the name unchanged when no attribute
 * matches. HasDataChanged compares a definition against previously captured values keyed by
 * property path, so callers capture those values before an edit and check afterwards.
 * DefinitionGridViewBase stores the view model and makes it the data context, while subclasses
 * supply the title and grid control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using CoreUtilities;
using MeldaZa.CoreAssets.DataExchange.CSV;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using Telerik.Windows.Controls.GridView;

namespace MeldaZa.CoreAssets.GUI.Framework.Definitions
{
    /// <summary>
    /// Helper methods for dealing with columns in the grid and definitions properties.
    /// </summary>
    public static class DefinitionGridHelper
    {
        public static string GetPropertyNameForCsvProperty(string csvPropertyName, PropertyInfo[] definitionProperties)
        {
            // Null, empty or whitespace input is returned as given, without scanning the
            // properties.
            if (string.IsNullOrWhiteSpace(csvPropertyName))
            {
                return csvPropertyName;
            }

            // Picks the first property whose attribute name equals the CSV name exactly;
            // string.Equals is ordinal and case-sensitive, so "width" does not match an attribute
            // named "Width".
            var matchedProperty = (from property in definitionProperties
                                   select new
                                   {
                                       property,
                                       dataExchangeAttribute =
                                       property.GetCustomAttribute<CSVColumnNameAttribute>()
                                   } into a
                                   where a.dataExchangeAttribute != null && string.Equals(a.dataExchangeAttribute.Name, csvPropertyName)
                                   select a.property).FirstOrDefault();

            if (matchedProperty != null)
            {
                return matchedProperty.Name;
            }

            return csvPropertyName;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static string GetCsvPropertyName<TDefinition, TValue>(System.Linq.Expressions.Expression<Func<TDefinition, TValue>> selector)
        {
            Guard.RequireNotNull(selector, "selector", Component.GUI, "{2F06DF3B-2F89-4A25-8D5E-81B407831185}");

            // The selector only identifies the property; its name is then looked up on TDefinition
            // to read the attribute.
            string propertyName = PropertyResolver<TDefinition>.GetPropertyInfo<TValue>(selector).Name;
            var csvProperty = typeof(TDefinition).GetProperty(propertyName).GetCustomAttribute<CSVColumnNameAttribute>();
            if (csvProperty != null)
            {
                return csvProperty.Name;
            }
            return propertyName;
        }

        public static bool HasDataChanged<TDefinition>(TDefinition newData, IDictionary<string, object> oldValues)
        {
            if (newData == null || oldValues == null)
            {
                return false;
            }

            // Stops at the first key whose current value differs; an empty dictionary, like a null
            // argument, yields false.
            foreach (var oldValue in oldValues)
            {
                var propertyName = oldValue.Key;
                var oldPropertyValue = oldValue.Value;
                var newPropertyValue = ReflectionHelper.GetPathValue(newData, propertyName);
                // Static object.Equals handles nulls and compares boxed values by value, so a
                // stored 2 and a current 2 count as unchanged.
                if (!Equals(oldPropertyValue, newPropertyValue))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public abstract class DefinitionGridViewBase : UserControl, IView, IDefinitionGridView
    {
        #region IView Members

        public IViewModel ViewModel { get; private set; }

        public bool IsActive { get; set; }

        #endregion

        public abstract string Title { get; set; }

        public abstract IGridControl CurrentGridControl { get; }

        public virtual void SetViewModel(IViewModel viewModel)
        {
            // Both are set together so bindings resolve against the same object the property
            // exposes.
            ViewModel = viewModel;
            DataContext = viewModel;
        }
    }
}
