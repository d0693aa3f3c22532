using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Framework.Core;

/// <summary>
/// Compares two collections item by item, in order.
/// </summary>
public static class CollectionsComparer
{
    /// <summary>
    /// Two nulls are equal; otherwise both must hold the same number of items and the items at the
    /// same position must match by <paramref name="itemsEqual"/>.
    /// </summary>
    public static bool AreEqual<T>(IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> itemsEqual)
    {
        if (first == null || second == null)
        {
            return first == null && second == null;
        }

        IList<T> firstItems = first as IList<T> ?? first.ToList();
        IList<T> secondItems = second as IList<T> ?? second.ToList();
        if (firstItems.Count != secondItems.Count)
        {
            return false;
        }

        for (int i = 0; i < firstItems.Count; i++)
        {
            if (!itemsEqual(firstItems[i], secondItems[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same as <see cref="AreEqual{T}"/> with the items compared by Equals.
    /// </summary>
    public static bool AreListsEqual<T>(IEnumerable<T> first, IEnumerable<T> second)
    {
        return AreEqual(first, second, (a, b) => EqualityComparer<T>.Default.Equals(a, b));
    }
}
