using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
  /// <summary>
  /// A cache allowing duplicate keys, grouping the entries of each key in a list.
  /// </summary>
  /// <typeparam name="TKey">Type of key</typeparam>
  /// <typeparam name="TValue">Type of value</typeparam>
  public sealed class FastDuplicateCache<TKey, TValue>
  {
    #region Fields

    private readonly IComparer<TKey> comparer;
    private readonly IDictionary<TKey, KeyValues> cache;
    #endregion

    #region Constructors

    public FastDuplicateCache(IComparer<TKey> comparer)
      : this(comparer, false)
    {
    }

    /// <summary>
    /// Groups are found by the dictionary's own key matching: default equality when unsorted, the
    /// comparer when sorted. Inside a group the comparer alone decides whether Add replaces an
    /// entry or appends one. A group therefore holds several entries only when the dictionary
    /// matches keys that the comparer tells apart.
    /// </summary>
    public FastDuplicateCache(IComparer<TKey> comparer, bool sorted)
    {
      this.comparer = comparer ?? throw new ArgumentNullException("comparer");
      if(sorted)
      {
        this.cache = new SortedDictionary<TKey, KeyValues>(comparer);
      }
      else
      {
        this.cache = new Dictionary<TKey, KeyValues>();
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// This is evaluated lazily, on each enumeration, against the current contents of every group.
    /// </summary>
    public IEnumerable<TValue> Values => this.cache.Values.SelectMany(kv => kv.Values.Select(v => v.Value));

    public IEnumerable<TKey> Keys => this.cache.Values.SelectMany(kv => kv.Values.Select(v => v.Key));

    #endregion Properties

    #region Methods
    public bool HasDuplicates()
    {
      return this.GetDuplicates().ToList().Any();
    }

    private IEnumerable<KeyValuePair<TKey, KeyValues>> GetDuplicates()
    {
      // A duplicate is a group holding more than one entry.
      return this.cache.Where(kv => kv.Value.Values.Count > 1);
    }

    /// <summary>
    /// Adds a key-value pair, replacing the value of an entry whose key compares equal.
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="value">Value</param>
    public void Add(TKey key, TValue value)
    {
      if(!this.cache.TryGetValue(key, out KeyValues kv))
      {
        kv = new KeyValues(this.comparer);
        this.cache[key] = kv;
      }

      kv.Add(key, value);
    }

    /// <summary>
    /// Returns true if a key exists.
    /// </summary>
    public bool ContainsKey(TKey key)
    {
      // Both levels must match: the dictionary finds the group, and the comparer finds the entry.
      return this.cache.TryGetValue(key, out KeyValues kv) && kv.ContainsKey(key);
    }

    /// <summary>
    /// Retrieve a value by key.
    /// </summary>
    public bool TryGetValue(TKey key, out TValue value)
    {
      value = default(TValue);
      return this.cache.TryGetValue(key, out KeyValues kv) && kv.TryGetValue(key, out value);
    }

    /// <summary>
    /// Retrieve a value by key.
    /// </summary>
    public TValue Get(TKey key)
    {
      if(this.cache.TryGetValue(key, out KeyValues kv))
      {
        return kv.GetValue(key);
      }

      // A missing key gives default(TValue), which cannot be told apart from a stored default.
      // TryGetValue makes that distinction.
      return default(TValue);
    }

    /// <summary>
    /// Remove an entry with the key from the cache.
    /// </summary>
    public bool Remove(TKey key)
    {
      var result = false;

      if(this.cache.TryGetValue(key, out KeyValues kv))
      {
        result = kv.Remove(key);
        // Dropping the emptied group means the next Add for a matching key creates a fresh group
        // stored under that key.
        if(kv.IsEmpty())
        {
          this.cache.Remove(key);
        }
      }

      return result;
    }

    /// <summary>
    /// Clear the entire cache.
    /// </summary>
    public void Clear()
    {
      this.cache.Clear();
    }

    #endregion

    #region Private Classes

    private sealed class KeyValue
    {
      public TKey Key { get; set; }
      public TValue Value { get; set; }
    }

    /// <summary>
    /// Collection of key values
    /// </summary>
    private sealed class KeyValues
    {
      #region Fields
      private readonly IComparer<TKey> comparer;
      private readonly List<KeyValue> values = new List<KeyValue>();
      #endregion

      #region Constructors

      public KeyValues(IComparer<TKey> comparer)
      {
        this.comparer = comparer ?? throw new ArgumentNullException("comparer");
      }

      #endregion

      #region Properties

      /// <summary>
      /// Collection of <see cref="KeyValue"/> pairs used as a list.
      /// </summary>
      public List<KeyValue> Values => this.values;

      /// <summary>
      /// Returns true if all items removed.
      /// </summary>
      /// <returns>A <see cref="Boolean"/> indicating if all items are removed.</returns>
      public bool IsEmpty() => this.Values.Count == 0;

      #endregion

      #region Methods

      /// <summary>
      /// Returns true if key exists.
      /// </summary>
      /// <param name="key">The Key</param>
      /// <param name="value">The value under the key.</param>
      /// <returns>True if key exists, else false.</returns>
      public bool TryGetValue(TKey key, out TValue value)
      {
        value = default;
        var v = this.Values.FirstOrDefault(k => this.comparer.Compare(k.Key, key) == 0);
        if(v != null)
        {
          value = v.Value;
          return true;
        }

        return false;
      }

      /// <summary>
      /// Returns value for key.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <returns>Value of Key.</returns>
      public TValue GetValue(TKey key)
      {
        var kv = this.Values.FirstOrDefault(k => this.comparer.Compare(k.Key, key) == 0);
        return kv == null ? default : kv.Value;
      }

      public bool ContainsKey(TKey key)
      {
        return this.Values.Any(k => this.comparer.Compare(k.Key, key) == 0);
      }

      /// <summary>
      /// Insert a key value.
      /// </summary>
      /// <param name="key">The Key.</param>
      /// <param name="value">The value.</param>
      public void Add(TKey key, TValue value)
      {
        var kv = this.Values.FirstOrDefault(k => this.comparer.Compare(k.Key, key) == 0);
        if(kv == null)
        {
          kv = new KeyValue();
          this.Values.Add(kv);
        }

        // The key is overwritten too, so Keys reports the most recent of the comparer-equal keys,
        // while the dictionary keeps the key the group was created with.
        kv.Key = key;
        kv.Value = value;
      }

      /// <summary>
      /// Remove a value using key.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <returns>Returns true if key was removed, else false.</returns>
      public bool Remove(TKey key)
      {
        for(int i = this.Values.Count - 1; i >= 0; i--)
        {
          var kv = this.Values[i];
          if(this.comparer.Compare(kv.Key, key) == 0)
          {
            this.Values.RemoveAt(i);
            // Add never stores two comparer-equal keys in one group, so at most one entry matches
            // and stopping at the first is enough.
            return true;
          }
        }

        return false;
      }
      #endregion
    }
    #endregion
  }
}
