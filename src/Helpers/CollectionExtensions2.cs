using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Helpers
{
  /// <summary>
  /// Helpers for sets, lists and sequences. All but SelectLazy reject null arguments at the moment
  /// they are called.
  /// </summary>
  internal static class CollectionExtensions2
  {
    #region Extension Methods
    /// <summary>
    /// Extends HashSet to offer addition of a collection of items.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="hashSet">The set to add to.</param>
    /// <param name="items">The items to add.</param>
    public static void AddAll<T> (this ISet<T> hashSet, IEnumerable<T> items)
    {
      if (hashSet == null)
        throw new ArgumentNullException("hashSet");

      if (items == null)
        throw new ArgumentNullException("items");

      foreach (T item in items)
      {
        // The set decides what counts as a duplicate, so items already present, or repeated within
        // items, are skipped without error.
        hashSet.Add(item);
      }
    } // AddAll

    /// <summary>
    /// Executes the provided action per each item in the collection.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="hashSet">The items to iterate.</param>
    /// <param name="action">The action to perform on each item.</param>
    public static void ForEachIndexed<T>(this IEnumerable<T> hashSet, Action<T> action)
    {
      // This overload passes no index. The overload taking Action<T, int> supplies one.
      if (hashSet == null)
        throw new ArgumentNullException("hashSet");

      if (action == null)
        throw new ArgumentNullException("action");

      foreach (T item in hashSet)
      {
        action(item);
      }
    } // ForEachIndexed

    /// <summary>
    /// Maps one IEnumerable collection to a new IEnumerable using the provided
    /// value selector delegate.
    /// </summary>
    /// <typeparam name="T0">The type of the t0.</typeparam>
    /// <typeparam name="T1">The type of the t1.</typeparam>
    /// <param name="items">The items to map from.</param>
    /// <param name="selector">The delegate to determine the new item value.</param>
    /// <returns>An IEnumerable of the mapped items.</returns>
    /// <exception cref="ArgumentNullException">if the items are null</exception>
    /// <exception cref="ArgumentNullException">if the selector is null</exception>
    /// <example>
    /// set.SelectLazy(e => e.Name)
    /// </example>
    public static IEnumerable<T1> SelectLazy<T0, T1>(this IEnumerable<T0> items,
      Func<T0, T1> selector)
    {
      // Because this is an iterator body, these checks run only when enumeration starts, not when
      // SelectLazy is called.
      if (items == null)
        throw new ArgumentNullException("items");

      if (selector == null)
        throw new ArgumentNullException("selector");

      // selector runs again on every enumeration of the result.
      foreach (var item in items)
      {
        yield return selector(item);
      }
    } // SelectLazy

    /// <summary>
    /// Maps one collection to new List set using the provided
    /// value selector delegate.
    /// </summary>
    /// <typeparam name="T0">The type of the t0.</typeparam>
    /// <typeparam name="T1">The type of the t1.</typeparam>
    /// <param name="items">The items to map from.</param>
    /// <param name="selector">The delegate to determine the new item value.</param>
    /// <returns>An IList of the mapped items.</returns>
    /// <exception cref="ArgumentNullException">if the items are null</exception>
    /// <exception cref="ArgumentNullException">if the selector is null</exception>
    /// <example>
    /// set.SelectToList(e => e.Name)
    /// </example>
    public static IList<T1> SelectToList<T0, T1>(this IList<T0> items,
      Func<T0, T1> selector)
    {
      if (items == null)
        throw new ArgumentNullException("items");

      if (selector == null)
        throw new ArgumentNullException("selector");

      // Capacity is preset to items.Count, so the list does not grow while it is filled.
      List<T1> resultSet = new List<T1>(items.Count);

      foreach (var item in items)
      {
        resultSet.Add(selector(item));
      } // foreach

      return resultSet;
    } // SelectToList

    /// <summary>
    /// Executes the provided action per each item in the collection.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="hashSet">The list to iterate.</param>
    /// <param name="action">The action to perform on each item.</param>
    public static void ForEachListItem<T>(this IList<T> hashSet, Action<T> action)
    {
      if (hashSet == null)
        throw new ArgumentNullException("list");

      if (action == null)
        throw new ArgumentNullException("action");

      // Count is read on every pass and the list is indexed directly. Items the action appends are
      // therefore also visited, and no enumerator is invalidated.
      for (int i = 0; i < hashSet.Count; i++)
      {
        action(hashSet[i]);
      }
    } // ForEachListItem

    /// <summary>
    /// Executes the provided action per each item in the collection.
    /// </summary>
    /// <typeparam name="T">The type items in enumerable</typeparam>
    /// <param name="hashSet">The IEnumerable to iterate</param>
    /// <param name="action">Action to perform on element with the relative index</param>
    public static void ForEachIndexed<T>(this IEnumerable<T> hashSet, Action<T, int> action)
    {
      if (hashSet == null)
        throw new ArgumentNullException("hashSet");

      if (action == null)
        throw new ArgumentNullException("action");

      // The index starts at 0 and follows enumeration order.
      int idx = 0;
      foreach (T item in hashSet)
        action(item, idx++);
    }

    /// <summary>
    /// Executes the provided action per each item in the collection (same as ForEachIndexed).
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
      ForEachIndexed(items, action);
    }

    /// <summary>
    /// Adds the items to the set (same as AddAll).
    /// </summary>
    public static void AddRange<T>(this ISet<T> set, IEnumerable<T> items)
    {
      AddAll(set, items);
    }

    #endregion
  } // CollectionExtensions2
} // Helpers
