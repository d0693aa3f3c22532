/*
 * Extension helpers for collections: a bounds check for read-only lists and collections, bulk
 * removal of items from a collection, and lazy enumeration of every subset of a sequence.
 */
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    public static class CollectionExtensions
    {
        public static bool IsInRange<T>(this IReadOnlyList<T> collection, int index)
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{CE23346D-B9FE-4447-A9D0-C137AEAB394D}");
            // Negative indexes fail the check, and on an empty collection every index fails
            // because Count is 0.
            return index >= 0 && index < collection.Count;
        }

        public static bool IsInRange<T>(this IReadOnlyCollection<T> collection, int index)
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.GUIFramework, "{CE23346D-B9FE-4447-A9D0-C137AEAB394D}");
            return index >= 0 && index < collection.Count;
        }

        /// <summary>
        /// Each entry in items calls Remove once, so an item listed twice removes up to two
        /// matching entries, and items not present are skipped; a null items sequence is a no-op.
        /// </summary>
        public static void RemoveItems<TItem>(this ICollection<TItem> collection, IEnumerable<TItem> items)
        {
            Guard.RequireNotNull(collection, nameof(collection), Component.Infrastructure, "{20CAAAD7-FFD2-4229-8B8F-3588546E1995}");

            if (items is null)
                return;

            foreach (var item in items)
                collection.Remove(item);
        }

        /// <summary>
        /// Gets a list of all possible subsets
        /// </summary>
        /// <typeparam name="T">Type of the collection</typeparam>
        /// <param name="source">Collection to get the subsets of</param>
        /// <returns>List of all possible subsets contained in the collection</returns>
        /// <example>
        /// { 1, 2 } yields { }, { 1 }, { 2 }, { 1, 2 }
        /// { 1, 2, 3 } yields { }, { 1 }, { 2 }, { 1, 2 }, { 3 }, { 1, 3 }, { 2, 3 }, { 1, 2, 3 }
        /// </example>
        public static IEnumerable<List<T>> Subsets<T>(this IEnumerable<T> source)
        {
            // The source is copied once so that it is enumerated a single time and can be indexed
            // by bit position.
            List<T> values = source.ToList();
            var count = values.Count;
            var powers = (int)Math.Pow(2, values.Count);
            // Each i from 0 to 2^count - 1 is a bitmask: bit j set means values[j] is included;
            // for { 1, 2, 3 }, i = 5 (binary 101) yields { 1, 3 }.
            for (int i = 0; i < powers; ++i)
            {
                List<T> subset = new List<T>();
                for (uint j = 0; j < count; ++j)
                {
                    if ((i & (1 << (int)j)) > 0)
                        subset.Add(values[(int)j]);
                }

                // Each subset is a new list, and the work is deferred until the caller enumerates.
                yield return subset;
            }
        }
    }
}
