using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using CoreUtilities;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
  /// <summary>
  /// Adds extension methods to IDictionary{T,T} instances
  /// </summary>
  public static class DictionaryExtensions
  {
    /// <summary>
    /// Gets the value associated with the specified key if found, otherwise default(T).
    /// This extension improves on the use of three lines to perform the
    /// not found check.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <returns>The value if found, otherwise, default(T).</returns>
    public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
        TKey key)
    {
      // A missing key and a key stored with the default value both return default(TValue), so
      // callers cannot tell them apart.
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{99F7C483-C286-4F80-A858-98C62950C78A}");

      TValue value;

      if (dictionary.TryGetValue(key, out value) == false)
        return default(TValue);

      return value;
    } // GetValue

    /// <summary>
    /// Gets the value associated with the specified key; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public static TValue GetValueOrThrow<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
        TKey key)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{99F7C483-C286-4F80-A858-98C62950C78A}");

      return dictionary[key];
    } // GetValueOrThrow

    /// <summary>
    /// Same lookup as GetValue, for the IReadOnlyDictionary interface, which is not an IDictionary.
    /// </summary>
    public static TValue GetReadOnlyValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{99F7C483-C286-4F80-A858-98C62950C78A}");

      TValue value;

      if (dictionary.TryGetValue(key, out value) == false)
        return default(TValue);

      return value;
    } // GetReadOnlyValue


    /// <summary>
    /// Gets the value of a key if it exists and if it does not, it will return the passed in value.
    /// This extension improves on the use of three lines to perform the
    /// not found check.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="valIfNotFound">The value if not found.</param>
    /// <returns>The value if found, otherwise, the passed in value, valIfNotFound.</returns>
    public static TValue GetValueOr<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
      TKey key, TValue valIfNotFound)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{99F7C483-C286-4F80-A858-98C62950C78A}");

      TValue value;

      // valIfNotFound is returned only when the key is absent. A key stored with a null or default
      // value returns that stored value.
      if (dictionary.TryGetValue(key, out value) == false)
        return valIfNotFound;
      return value;
    } // GetValueOr


    /// <summary>
    /// Adds one entry per item, selecting the key before the value. Add throws ArgumentException on
    /// a key already present, and entries added before that item stay in the dictionary.
    /// </summary>
    public static void AddFromItems<TKey, TValue, T>(this IDictionary<TKey, TValue> dictionary,
      IEnumerable<T> items, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{0E9BD14D-BAC2-42C0-AA8F-43D51A8895B1}");
      Guard.RequireNotNull(items, "items", Exceptions.Component.Infrastructure,
              "{8F44EAAE-14AD-40F8-953E-B12D4BF0FA5F}");
      Guard.RequireNotNull(keySelector, "keySelector", Exceptions.Component.Infrastructure,
        "{0A6DDEEC-CCC0-4853-B086-3B21DE80164F}");
      Guard.RequireNotNull(valueSelector, "valueSelector", Exceptions.Component.Infrastructure,
        "{DF7B8860-A9C7-4022-ABE6-96C225F1AA14}");

      // items is enumerated exactly once, in order.
      foreach (var item in items)
      {
        dictionary.Add(keySelector(item), valueSelector(item));
      } // foreach
    } // AddFromItems

    /// <summary>
    /// Adds a range of items to the dictionary, using the passed in keySelector as a function to determine the key.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="items">The items.</param>
    /// <param name="keySelector">The key selector.</param>
    public static void AddByKey<TKey, TItem>(this IDictionary<TKey, TItem> dictionary,
      IEnumerable<TItem> items, Func<TItem, TKey> keySelector)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{E8B14B51-401B-40D7-ACA8-F655C769F666}");
      Guard.RequireNotNull(items, "items", Exceptions.Component.Infrastructure,
              "{47D76D20-F732-4846-83B4-631003BF6A0B}");
      Guard.RequireNotNull(keySelector, "keySelector", Exceptions.Component.Infrastructure,
              "{BD45062C-E5E1-44F0-AB66-E3BE9882904A}");

      // Each item is stored as its own value under the key keySelector picks. Duplicate keys throw
      // as they do in AddFromItems.
      dictionary.AddFromItems(items, keySelector, item => item);
    } // AddByKey

    /// <summary>
    /// Stores each item under the key keySelector picks; an item whose key is already present
    /// replaces the stored one.
    /// </summary>
    public static void addOrUpdateInDictionary<TKey, TItem>(this IDictionary<TKey, TItem> dictionary,
      IEnumerable<TItem> items, Func<TItem, TKey> keySelector)
    {
      Guard.RequireNotNull(dictionary, "dictionary", Exceptions.Component.Infrastructure,
              "{E8B14B51-401B-40D7-ACA8-F655C769F666}");
      Guard.RequireNotNull(items, "items", Exceptions.Component.Infrastructure,
              "{47D76D20-F732-4846-83B4-631003BF6A0B}");

      foreach (TItem item in items)
      {
        dictionary[keySelector(item)] = item;
      }
    } // addOrUpdateInDictionary

    /// <summary>
    /// Copies the entries of another dictionary into the dictionary, overwriting existing keys.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <typeparam name="TActualKey">The type of the actual key.</typeparam>
    /// <typeparam name="TActualValue">The type of the actual value.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="other">The other.</param>
    /// <exception cref="ArgumentNullException">
    /// 	<para><paramref name="dictionary"/> is null.</para>
    /// 	<para>- or -</para>
    /// 	<para><paramref name="other"/> is null.</para>
    /// </exception>
    public static void Merge<TKey, TValue, TActualKey, TActualValue>(this IDictionary<TKey, TValue> dictionary,
      IDictionary<TActualKey, TActualValue> other) where TActualKey : TKey where TActualValue : TValue
    {
      if (dictionary == null)
        throw new ArgumentNullException("dictionary");
      if (other == null)
        throw new ArgumentNullException("other");

      // The indexer is used, so keys from other overwrite existing ones instead of throwing. The
      // constraints let other hold derived key and value types.
      foreach (KeyValuePair<TActualKey, TActualValue> keyValPair in other)
      {
        dictionary[keyValPair.Key] = keyValPair.Value;
      } // foreach
    } // Merge


    /// <summary>
    /// Converts a collection to a dictionary by the keySelector and valueSelector provided.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <param name="items">The items.</param>
    /// <param name="keySelector">Selects the key from an item and its index.</param>
    /// <param name="valueSelector">Selects the value from an item and its index.</param>
    /// <returns>The new dictionary.</returns>
    /// <exception cref="ArgumentNullException">if the collection is null</exception>
    /// <exception cref="ArgumentNullException">if a selector is not provided</exception>
    public static Dictionary<TKey, TValue> ToDictionaryWithIndex<T, TValue, TKey>(
      this IEnumerable<T> items, Func<T,int, TKey> keySelector,
      Func<T, int,TValue> valueSelector)
    {
      // All three arguments are checked before any item is read.
      if (items == null)
        throw new ArgumentNullException("items");

      if (keySelector == null)
        throw new ArgumentNullException("keySelector");

      if (valueSelector == null)
        throw new ArgumentNullException("valueSelector");

      Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();

      // The index counts from 0 in enumeration order. ["a", "b"] with (x, i) => i yields {0: "a",
      // 1: "b"}.
      int itemCounter = 0;
      foreach (T item in items)
      {
        // A duplicate key throws ArgumentException, and no dictionary is returned.
        result.Add(keySelector(item, itemCounter), valueSelector(item, itemCounter));
        itemCounter++;
      }

      return result;
    } // ToDictionaryWithIndex

    /// <summary>
    /// Adds the specified value to the key's value if it's a list of T, or creates the list and sets the value to the key if the 
    /// key has not yet been added to the dictionary.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="T">The type of the list items.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="valueToAdd">The value to add.</param>
    /// <exception cref="ArgumentNullException">if the dictionary is null</exception>
    public static void AddToList<TKey, T>(this IDictionary<TKey, List<T>> dictionary, TKey key, T valueToAdd)
    {
      if (dictionary == null)
        throw new ArgumentNullException("dictionary");

      List<T> keyVal;
      // The first value for a key creates its list. Later values append to that same list
      // instance, which stays stored in the dictionary.
      if (!dictionary.TryGetValue(key, out keyVal))
      {
        keyVal = new List<T>();
        dictionary[key] = keyVal;
      }

      keyVal.Add(valueToAdd);
    } // AddToList
  } // DictionaryExtensions
} // MeldaZa.CoreAssets.Infrastructure.Extensions
