using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
  /// <summary>
  /// Extension methods for IEnumerable.
  /// </summary>
  public static class EnumerableExtensions
  {
    /// <summary>
    /// Attempts to find the minimum value item in an enumerable, according to the key
    /// selector. If the collection is empty, null is returned.
    /// </summary>
    /// <typeparam name="T">The type of the item to evaluate</typeparam>
    /// <typeparam name="TSelectResult">The type of the select result.</typeparam>
    /// <param name="items">The items to find the min value of</param>
    /// <param name="selector">A delegate used to determine how the value will be compared</param>
    /// <returns>The minimum value item, or null if the collection is empty.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="selector"/> is <c>null</c>.</exception>
    /// <example>
    /// set.MinBy(e => e.Date); 
    /// </example>
    public static T MinBy<T, TSelectResult>(this IEnumerable<T> items, Func<T, TSelectResult> selector)
    {
      if (items == null)
        throw new ArgumentNullException("items");

      if (selector == null)
        throw new ArgumentNullException("selector");

      // The whole sequence is sorted. OrderBy is stable, so on tied keys the earliest item wins.
      // An empty sequence returns default(T).
      return items.OrderBy(selector).FirstOrDefault();
    } // MinBy

    /// <summary>
    /// Attempts to find the maximum value item in an enumerable, according to the key
    /// selector. If the collection is empty, null is returned.
    /// </summary>
    /// <typeparam name="T">The type of the item to evaluate</typeparam>
    /// <typeparam name="TSelectResult">The type of the select result.</typeparam>
    /// <param name="items">The items to find the max value of</param>
    /// <param name="selector">A delegate used to determine how the value will be compared</param>
    /// <returns>The maximum value item, or null if the collection is empty.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="selector"/> is <c>null</c>.</exception>
    /// <example>
    /// set.MaxBy(e => e.Date);
    /// </example>
    public static T MaxBy<T, TSelectResult>(this IEnumerable<T> items, Func<T, TSelectResult> selector)
    {
      if (items == null)
        throw new ArgumentNullException("items");

      if (selector == null)
        throw new ArgumentNullException("selector");

      // OrderByDescending is also stable, so tied keys return the earliest item, not the last.
      return items.OrderByDescending(selector).FirstOrDefault();
    } // MaxBy

    /// <summary>
    /// Returns the value every item shares, otherwise default(TReturn). Null, empty and mixed
    /// inputs all give default: [2, 2] gives 2, and [2, 3] gives 0 for int.
    /// </summary>
    public static TReturn CommonValue<TReturn, T>(this IEnumerable<T> items, Func<T, TReturn> valueSelector)
    {
      if (valueSelector == null)
        throw new ArgumentNullException("valueSelector");

      if (items == null)
        return default(TReturn);

      bool itemFound = false;
      TReturn firstValue = default(TReturn);

      foreach (T item in items)
      {
        TReturn value = valueSelector(item);

        // Stops at the first mismatch, so selector runs on no later items.
        if (itemFound && Equals(firstValue, value) == false)
          return default(TReturn);

        itemFound = true;
        firstValue = value;
      }

      return firstValue;
    } // CommonValue

    /// <summary>
    /// Determines if an IEnumerable is null or has no items.
    /// </summary>
    /// <typeparam name="T">Type of the item</typeparam>
    /// <param name="items">IEnumerable to evaluate</param>
    /// <returns>true if the collection is null or has no items, false otherwise</returns>
    /// <example>
    /// myColl.IsNullOrEmpty();
    /// </example>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
    {
      return (items == null || !items.Any());
    } // IsNullOrEmpty

    /// <summary>
    /// Converts a IEnumerable<typeparamref name="T"/> to an IOrderedEnumerable of a specified order.
    /// </summary>
    /// <typeparam name="T">The type of the item</typeparam>
    /// <param name="items">The items.</param>
    /// <param name="order">The order.</param>
    /// <returns>An ordered collection</returns>
    public static IOrderedEnumerable<T> OrderByReferenceSequence<T>(this IEnumerable<T> items, IEnumerable<T> order)
    {
      // order must hold no duplicate or null items, since ToDictionary throws on either. The map
      // is built when this method is called.
      Dictionary<T, int> groupOrder =
        order.Select((group, index) => new {Item = group, Index = index}).ToDictionary(
          descriptor => descriptor.Item, descriptor => descriptor.Index);
      // The lookup runs only when the result is enumerated, and an item absent from order then
      // throws KeyNotFoundException. Example: items [c, a, b] with order [a, b, c] gives [a, b,
      // c].
      return items.OrderBy(item => groupOrder[item]);
    } // OrderByReferenceSequence

    /// <summary>
    /// The items and, after each item, all its descendants (depth first, in order).
    /// </summary>
    /// <param name="items">The top items.</param>
    /// <param name="childrenSelector">Gives the children of an item (null for none).</param>
    public static IEnumerable<T> FlattenHierarchy<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childrenSelector)
    {
      foreach (T item in items)
      {
        yield return item;
        IEnumerable<T> children = childrenSelector(item);
        if (children != null)
        {
          foreach (T descendant in FlattenHierarchy(children, childrenSelector))
            yield return descendant;
        }
      }
    } // FlattenHierarchy

    /// <summary>
    /// Builds the tree of the items: the roots are the items whose parent (by parentSelector) is
    /// not set, and the children of an item are the items whose parent equals its id. Roots have
    /// depth 1.
    /// </summary>
    public static IEnumerable<HierarchyNode<T>> ToHierarchy<T, TId>(this IEnumerable<T> items, Func<T, TId> idSelector, Func<T, TId> parentSelector)
      where T : class
    {
      List<T> all = items.ToList();
      return CreateHierarchy(all, idSelector, parentSelector, default(T), 1);
    } // ToHierarchy

    private static List<HierarchyNode<T>> CreateHierarchy<T, TId>(List<T> all, Func<T, TId> idSelector, Func<T, TId> parentSelector, T parent, int depth)
      where T : class
    {
      IEnumerable<T> children = parent == null
        ? all.Where(item => parentSelector(item) == null)
        : all.Where(item => EqualityComparer<TId>.Default.Equals(parentSelector(item), idSelector(parent)));
      return children.Select(item => new HierarchyNode<T>
      {
        Entity = item,
        Parent = parent,
        Depth = depth,
        ChildNodes = CreateHierarchy(all, idSelector, parentSelector, item, depth + 1)
      }).ToList();
    } // CreateHierarchy

    /// <summary>
    /// All nodes of the trees, each before its children.
    /// </summary>
    public static IEnumerable<HierarchyNode<T>> Flatten<T>(this IEnumerable<HierarchyNode<T>> nodes)
      where T : class
    {
      return nodes.FlattenHierarchy(node => node.ChildNodes);
    } // Flatten
  } // EnumerableExtensions
} // MeldaZa.CoreAssets.Infrastructure.Extensions
