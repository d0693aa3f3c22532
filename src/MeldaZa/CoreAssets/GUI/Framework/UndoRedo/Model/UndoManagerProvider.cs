/*
 * Finds the undo manager for a type by reading the type's single UndoManagerAttribute and calling
 * the public static method it names on its Provider type. The result is cached per type in a
 * thread-safe dictionary, so later calls for the same type return the same manager.
 */
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    internal static class UndoManagerProvider
    {
        #region Fields
        private static readonly ConcurrentDictionary<Type, IUndoManager> Cache = new ConcurrentDictionary<Type, IUndoManager>();
        #endregion Fields

        #region Methods

        public static IUndoManager Provide(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));


            // A null cached entry is not returned, and the attribute lookup runs again.
            if (Cache.TryGetValue(type, out IUndoManager providerInstance) && providerInstance != null)
            {
                return providerInstance;
            }
            var attributes = type.GetCustomAttributes(true)
                                 .OfType<UndoManagerAttribute>().ToList();
            // With zero or several attributes the factory is skipped, so the call ends in
            // InvalidOperationException.
            if (attributes.Count == 1)
            {
                var attribute = attributes.First();
                var factoryMethod = attribute.Provider.GetMethod(attribute.Factory, BindingFlags.Public | BindingFlags.Static);
                if (factoryMethod == null)
                {
                    throw new ArgumentException("Undo manager factory method not found".AppendPeriod(), nameof(type));
                }
                // A factory result that is not an IUndoManager becomes null; it is still cached,
                // but the check below then throws.
                providerInstance = factoryMethod.Invoke(null, null) as IUndoManager;
                Cache[type] = providerInstance;
            }
            if (providerInstance == null)
            {
                throw new InvalidOperationException($"Undo manager not found for type '{type.FullName}'.");
            }
            return providerInstance;
        }
        #endregion Methods
    }
}
