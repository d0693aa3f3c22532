using System;
using System.Collections;
using System.Collections.Generic;

namespace Helpers
{
  /// <summary>
  /// Adapts a comparison delegate to the comparer interfaces.
  /// </summary>
  /// <typeparam name="T">The type of the compared items.</typeparam>
  internal sealed class ComparisonComparer<T> : IComparer, IComparer<T>
  {
    private readonly Comparison<T> comparison;

    public ComparisonComparer(Comparison<T> comparison)
    {
      this.comparison = comparison;
    }

    public int Compare(T x, T y)
    {
      return comparison(x, y);
    } // Compare

    /// <summary>
    /// Objects from non-generic callers are cast to T. An object of another type throws
    /// InvalidCastException, and null throws when T is a value type.
    /// </summary>
    int IComparer.Compare(object x, object y)
    {
      return comparison((T)x, (T)y);
    } // Compare
  } // ComparisonComparer<T>
} // Helpers
