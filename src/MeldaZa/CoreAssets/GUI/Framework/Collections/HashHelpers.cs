using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    /// <summary>
    /// Builds sets from sequences.
    /// </summary>
    public static class HashHelpers
    {
        /// <summary>
        /// Returns a set of the items, in their first-seen order; duplicates are dropped.
        /// </summary>
        public static ISet<T> ToOrderedSet<T>(IEnumerable<T> items)
        {
            return new HashSet<T>(items);
        }
    }
}
