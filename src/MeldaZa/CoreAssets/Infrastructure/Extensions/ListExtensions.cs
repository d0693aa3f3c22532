/*
 * Extension helpers for generic lists and collections: in-place sorting, caller-driven binary
 * searches, in-place removal and compaction, cyclic index stepping, a Cartesian product enumerator
 * and element-wise projection. Some methods build on others. Sort3 goes through Sort2, and
 * FindUpperBound goes through the index-aware BinarySearch. The RemoveFromSet overloads go through
 * RemoveMatches and then RemoveMatchingNodes, KeepLast through RemoveFirst, and CartesianProduct
 * through NextIndices. No state is kept between calls; each method works only on the collections
 * it is given and changes them in place unless it returns a new list.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
    public static class ListExtensions
    {
         public static void Sort2<T>(this IList<T> list, Comparison<T> comparer)
        {
            // Wrapping the list in ArrayList.Adapter sorts it in place through its own indexer.
            // The list must also implement the non-generic IList, or the cast throws
            // InvalidCastException.
            ArrayList.Adapter((IList)list).Sort(new ComparisonComparer<T>(comparer));
        }

        public static void Sort3<T>(this IList<T> list) where T : IComparable<T>
        {
            // This uses natural ordering, so elements are ordered ascending by their own
            // CompareTo.
            Comparison<T> comparer = (a, b) => a.CompareTo(b);
            list.Sort2(comparer);
        }

        public static int BinarySearch<T>(this IList<T> list, Func<T, int> comparer)
        {
            // Searching the whole list is the same as calling the count overload with list.Count.
            return list.BinarySearch(list.Count, comparer);
        }

        /// <summary>
        /// This searches only the first count elements, which must be sorted to match the comparer.
        /// The comparer returns a negative number when the element lies before the target, zero on
        /// a match and a positive number when it lies after. When nothing matches, the result is
        /// the bitwise complement of the insertion point. For example, with [10,20,30] and e =&gt;
        /// e.CompareTo(25), the midpoint 20 gives -1, so lower becomes 2; 30 gives 1, so upper
        /// becomes 1; the method returns ~2, which is -3.
        /// </summary>
        public static int BinarySearch<T>(this IList<T> list, int count, Func<T, int> comparer)
        {
            Guard.RequireNotNull(list, "list", Component.Infrastructure, "{C81C0253-A62B-4E78-941B-73BFECA07677}");
            Guard.RequireNotNull(comparer, "comparer", Component.Infrastructure, "{EE3362EF-F8FE-40C8-97A8-AE828659F96B}");

            int lower = 0;
            int upper = count - 1;

            while (lower <= upper)
            {
                int adjustedIndex = (lower + upper) / 2;
                int comparison = comparer(list[adjustedIndex]);

                if (comparison == 0)
                {
                    return adjustedIndex;
                }

                if (comparison < 0)
                {
                    lower = adjustedIndex + 1;
                }
                else
                {
                    // A positive comparison means the target lies to the left, so the upper half
                    // is discarded.
                    upper = adjustedIndex - 1;
                }
            }

            // Negating the result with ~ gives back the index where the target would be inserted
            // to keep the order.
            return ~lower;
        }

        /// <summary>
        /// This works like the count overload but passes each probed index to the comparer as well,
        /// so the comparer can look at neighbouring elements. FindUpperBound relies on this.
        /// </summary>
        public static int BinarySearch<T>(IList<T> list, Func<T, int, int> comparer)
        {
            Guard.RequireNotNull(list, "list", Component.Infrastructure, "{650B158E-463E-4F85-AEEC-3F30F612B5E7}");
            Guard.RequireNotNull(comparer, "comparer", Component.Infrastructure, "{9F1244A7-2E59-4FC2-AFB7-BD6913747924}");

            int lower = 0;
            int upper = list.Count - 1;

            while (lower <= upper)
            {
                int adjustedIndex = (lower + upper) / 2;
                int comparison = comparer(list[adjustedIndex], adjustedIndex);

                if (comparison == 0)
                {
                    return adjustedIndex;
                }

                if (comparison < 0)
                {
                    lower = adjustedIndex + 1;
                }
                else
                {
                    upper = adjustedIndex - 1;
                }
            }

            return ~lower;
        }

        /// <summary>
        /// The list must be sorted ascending. The method returns the index of the last element not
        /// greater than item, or -1 when every element is greater. For example, [1,3,5] with item
        /// 4: the probe at index 1 sees 3, which is not greater, and list[2]=5, which is greater,
        /// so it returns 1. With item 0, both probes answer "go left", and the search returns ~0,
        /// which is -1.
        /// </summary>
        public static int FindUpperBound<T>(this IList<T> list, T item) where T : IComparable<T>
        {
            Guard.RequireNotNull(list, "list", Component.Infrastructure, "{180C001B-9EB2-47A5-B188-F4E0E533CBAD}");

            int lastIndex = list.Count - 1;
            Func<T, int, int> comparer = (a, index) =>
            {
                // An element greater than item means the bound lies further left.
                if (a.CompareTo(item) > 0)
                    return 1;

                // This element is at most item; it is the answer only if the next one is greater
                // or if there is no next element.
                if (index < lastIndex)
                {
                    if (list[index + 1].CompareTo(item) > 0)
                        return 0;
                }
                else if (index == lastIndex)
                    return 0;

                // The next element is also at most item, so the bound lies further right.
                return -1;
            };
            return BinarySearch(list, comparer);
        }

        /// <summary>
        /// A null params array is ignored. A List&lt;T&gt; gets its bulk AddRange; any other IList
        /// gets one Add per item.
        /// </summary>
        public static void AddRange<T>(this IList<T> a, params T[] b)
        {
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{EF4B831A-5A82-4100-A715-04B822146493}");
            if (b == null)
                return;

            if (a is List<T> listA)
                listA.AddRange(b);
            else
            {
                foreach (var obj in b)
                    a.Add(obj);
            }
        }

        /// <summary>
        /// Each collection is appended in turn, keeping its order, either by List&lt;T&gt;.AddRange
        /// for a List or by flattening and adding item by item.
        /// </summary>
        public static void AddRange<T>(this IList<T> a, params ICollection<T>[] b)
        {
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{C10BC0C6-48C7-449D-A1DF-5EAEB54E8A8B}");

            if (a is List<T> listA)
                b.ForEach(listA.AddRange);
            else
                b.SelectMany(o => o).ForEach(a.Add);
        }

        /// <summary>
        /// IList.Remove drops only the first equal element, so each entry in b removes one
        /// occurrence. A value that appears twice in b removes two occurrences; entries not in the
        /// list are skipped silently.
        /// </summary>
        public static void RemoveItems<T>(this IList<T> a, IEnumerable<T> b)
        {
            Guard.RequireNotNull(b, "items", Component.Infrastructure, "{788A47DE-37D1-471B-AEEB-2FF09F6C63E6}");
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{4D36AE92-E447-4520-9169-BB5D86D547BF}");

            foreach (var item in b)
                a.Remove(item);
        }

        public static void AddPoint(this IList<Point3D> a, double x, double y, double z)
        {
            Guard.RequireNotNull(a, "points", Component.Infrastructure, "{DDB3F886-E184-4672-B654-F418A74E2BB6}");
            a.Add(new Point3D(x, y, z));
        }

        public static bool IsValidIndex<T>(this ICollection<T> a, int index)
        {
            Guard.RequireNotNull(a, "collection", Component.Infrastructure, "{CE23346D-B9FE-4447-A9D0-C137AEAB394D}");

            // A valid index lies in the range 0 to Count-1. An empty collection has no valid
            // index.
            return index >= 0 && index < a.Count;
        }

        public static bool IsValidIndex<T>(this IList<T> a, int index)
        {
            // This is the same check as the ICollection overload, offered for IList receivers.
            Guard.RequireNotNull(a, "collection", Component.Infrastructure, "{CE23346D-B9FE-4447-A9D0-C137AEAB394D}");

            return index >= 0 && index < a.Count;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static void RemoveConsecutiveDuplicates<T>(this List<T> a, Comparison<T> comparison)
        {
            // This compacts the list in place. arrayIndex is the write position, and each element
            // is compared with the last element kept, not with its original neighbour. Only
            // adjacent runs collapse: [1,1,2,2,2,3] becomes [1,2,3], but [1,2,1] is left
            // unchanged. A comparison result of zero means duplicate.
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{7DC96DB5-4C23-4060-9A79-078735A1F318}");
            Guard.RequireNotNull(comparison, "comparison", Component.Infrastructure, "{A49DBD7A-E270-487C-B92B-6061D89A24A0}");

            var arrayIndex = 0;

            for (int i = 0; i < a.Count; ++i)
            {
                if ((i == 0) || (comparison(a[arrayIndex - 1], a[i]) != 0))
                {
                    // The kept element moves down to the write position; everything after
                    // arrayIndex is cut off at the end.
                    a[arrayIndex++] = a[i];
                }
            }

            // Removing the tail once, after the loop, avoids shifting elements on every duplicate.
            a.RemoveRange(arrayIndex, a.Count - arrayIndex);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static void RemoveConsecutiveDuplicates<T>(this List<T> a, Func<T, T, bool> comparison)
        {
            // This is the same compaction, but here comparison returning true means the two
            // elements are duplicates.
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{7DC96DB5-4C23-4060-9A79-078735A1F318}");
            Guard.RequireNotNull(comparison, "comparison", Component.Infrastructure, "{A49DBD7A-E270-487C-B92B-6061D89A24A0}");

            var arrayIndex = 0;

            for (int i = 0; i < a.Count; ++i)
            {
                if ((i == 0) || !comparison(a[arrayIndex - 1], a[i]))
                {
                    a[arrayIndex++] = a[i];
                }
            }

            a.RemoveRange(arrayIndex, a.Count - arrayIndex);
        }

        /// <summary>
        /// This is the same compaction, with true meaning duplicate. duplicateFound is called for
        /// every dropped element, with the kept element first and the dropped one second, before
        /// the tail is removed.
        /// </summary>
        public static void RemoveConsecutiveDuplicates<T>(this List<T> a, Func<T, T, bool> comparison, Action<T, T> duplicateFound)
        {
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{7DC96DB5-4C23-4060-9A79-078735A1F318}");
            Guard.RequireNotNull(comparison, "comparison", Component.Infrastructure, "{A49DBD7A-E270-487C-B92B-6061D89A24A0}");

            var arrayIndex = 0;

            for (int i = 0; i < a.Count; ++i)
            {
                if ((i != 0) && comparison(a[arrayIndex - 1], a[i]))
                {
                    duplicateFound(a[arrayIndex - 1], a[i]);
                }
                else
                {
                    a[arrayIndex++] = a[i];
                }
            }

            a.RemoveRange(arrayIndex, a.Count - arrayIndex);
        }

        public static void RemoveConsecutiveDuplicates<T>(this List<T> a) where T : IComparable<T>
        {
            // This is the same compaction using the elements' own CompareTo, where zero means
            // duplicate.
            Guard.RequireNotNull(a, "list", Component.Infrastructure, "{7DC96DB5-4C23-4060-9A79-078735A1F318}");

            var arrayIndex = 0;

            for (int i = 0; i < a.Count; ++i)
            {
                if ((i == 0) || (a[arrayIndex - 1].CompareTo(a[i]) != 0))
                {
                    a[arrayIndex++] = a[i];
                }
            }

            a.RemoveRange(arrayIndex, a.Count - arrayIndex);
        }

        public static void ForEachFrom<T>(this IList<T> a, int start, Action<T> action)
        {
            // A start at or beyond Count runs the action on no elements.
            for (int i = start; i < a.Count; ++i)
                action(a[i]);
        }
        
        public static bool AnyMatch<T>(this IEnumerable<T> items, Func<T, bool> func)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (func == null)
                throw new ArgumentNullException("func");

            // The loop has no early exit, so func runs on every item even after a match. This
            // matters when func has side effects. The result is the logical OR of all results,
            // which is false for an empty sequence.
            bool result = false;
            foreach (var item in items)
            {
                bool r = func(item);
                result = result || r;
            }
            return result;
        }
        
        public static void RemoveLast<T>(this IList<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // An empty list is left unchanged instead of throwing.
            if (items.Count>0)
            {
                items.RemoveAt(items.Count - 1);
            }
        }

        /// <summary>
        /// Every occurrence of every value in items is removed, using the default equality of a
        /// HashSet&lt;T&gt;. The items are copied into that set so each lookup is a hash probe.
        /// </summary>
        public static void RemoveMatching<T, TItem>(this IList<T> nodes, ICollection<TItem> items) where TItem : T
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Count <= 0)
                return;

            var set = new HashSet<T>();
            foreach (var item in items)
                set.Add(item);

            // Walking from the end means RemoveAt only shifts elements that have already been
            // checked, so no index is skipped.
            for (int i = nodes.Count - 1; i >= 0; --i)
            {
                if (set.Contains(nodes[i]))
                    nodes.RemoveAt(i);
            }
        }

        /// <summary>
        /// The membership test uses the given set's own Contains, so that set's equality comparer
        /// decides what matches. All occurrences are removed.
        /// </summary>
        public static void RemoveItems<T>(this IList<T> nodes, ISet<T> items)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Count <= 0)
                return;

            for (int i = nodes.Count - 1; i >= 0; --i)
            {
                if (items.Contains(nodes[i]))
                    nodes.RemoveAt(i);
            }
        }

        /// <summary>
        /// This removes every element contained in the set by delegating to RemoveMatches, which
        /// keeps the order of the remaining elements.
        /// </summary>
        public static void RemoveFromSet<T>(this List<T> nodes, ISet<T> items)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            if (items == null)
                throw new ArgumentNullException("items");

            nodes.RemoveMatches(items.Contains);
        }

        /// <summary>
        /// The items are copied into a HashSet&lt;T&gt; with default equality before the work is
        /// delegated to RemoveMatches. An empty items collection returns at once.
        /// </summary>
        public static void RemoveFromSet<T, TItem>(this List<T> nodes, ICollection<TItem> items) where TItem : T
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Count <= 0)
                return;

            var set = new HashSet<T>();
            foreach (var item in items)
                set.Add(item);

            nodes.RemoveMatches(set.Contains);
        }

        /// <summary>
        /// The elements are copied into a LinkedList so each removal is O(1) instead of shifting
        /// the array. The list is rebuilt only when something was actually removed, and the
        /// survivors keep their original order.
        /// </summary>
        public static void RemoveMatches<T>(this List<T> items, Predicate<T> predicate)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            if (items.Count <= 0)
                return;

            var linkedList = new LinkedList<T>(items);
            linkedList.RemoveMatchingNodes(predicate);

            if (linkedList.Count != items.Count)
            {
                items.Clear();
                items.AddRange(linkedList);
            }
        }

        /// <summary>
        /// The method returns how many nodes were removed.
        /// </summary>
        public static int RemoveMatchingNodes<T>(this LinkedList<T> list, Predicate<T> match)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (match == null)
                throw new ArgumentNullException("match");

            int removed = 0;
            LinkedListNode<T> next;

            for (var node = list.First; node != null; node = next)
            {
                // Next is read before the node may be removed, because a removed LinkedListNode no
                // longer links to its former successor.
                next = node.Next;

                if (match(node.Value))
                {
                    list.Remove(node);
                    removed++;
                }
            }

            return removed;
        }
		
        /// <summary>
        /// The scan walks backwards so removals do not shift unvisited elements. The method returns
        /// true if at least one element was removed.
        /// </summary>
        public static bool RemoveWhere<T>(this IList<T> a, Predicate<T> predicate)
        {
            if (a == null)
                throw new ArgumentNullException("items");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            bool result = false;

            for (int i = a.Count - 1; i >= 0; --i)
            {
                if (predicate(a[i]))
                {
                    a.RemoveAt(i);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The scan runs downwards from startIndex to endIndex, both inclusive, so startIndex must
        /// be the larger index and lie within the list. For example, startIndex 5 and endIndex 2
        /// visit 5, 4, 3 and 2. A startIndex below endIndex visits nothing.
        /// </summary>
        public static bool RemoveWhere<T>(this IList<T> a, int startIndex, int endIndex, Predicate<T> predicate)
        {
            if (a == null)
                throw new ArgumentNullException("items");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            bool result = false;

            for (int i = startIndex; i >= endIndex; --i)
            {
                if (predicate(a[i]))
                {
                    a.RemoveAt(i);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks for set(collection) equality.
        /// The order of items in the collection doesn't matter.
        /// </summary>
        public static bool SetEquals<T>(this IEnumerable<T> a, IEnumerable<T> b)
        {
            // A null sequence counts as empty, and duplicates are ignored. For example, [1,1,2]
            // equals [2,1], and null equals an empty list.
            IEnumerable<T> _a = a ?? new T[] { };
            var setA = new HashSet<T>(_a);
            IEnumerable<T> _b = b ?? new T[] { };
            var setB = new HashSet<T>(_b);
            return setA.SetEquals(setB);
        }

        /// <summary>
        /// The index wraps around cyclically: with Count 4, the next index after 3 is 0.
        /// </summary>
        public static int NextIndex(this IList a, int index)
        {
            if (index == a.Count - 1)
                return 0;

            return index + 1;
        }

        /// <summary>
        /// The index wraps around cyclically: with Count 4, the previous index before 0 is 3.
        /// </summary>
        public static int PreviousIndex(this IList a, int index)
        {
            if (index == 0)
                return a.Count - 1;

            return index - 1;
        }

		/// <summary>
		/// This is the generic form of the cyclic step forward.
		/// </summary>
		public static int NextIndex<T>(this IList<T> a, int index)
		{
			if (index == a.Count - 1)
				return 0;

			return index + 1;
		}

		/// <summary>
		/// This is the generic form of the cyclic step backward.
		/// </summary>
		public static int PreviousIndex<T>(this IList<T> a, int index)
		{
			if (index == 0)
				return a.Count - 1;

			return index - 1;
		}

        public static IList<T> Rotate<T>(this IList<T> a, int index)
        {
            // The method returns a new list and leaves the source unchanged. For example,
            // [a,b,c,d] with index 2 gives [c,d,a,b]. An index of 0, or one at or beyond Count,
            // yields a copy in the original order.
            return a.Skip(index).Concat(a.Take(index)).ToList();
        }

        public static void ReplaceValue<T>(this IList<T> list, T oldItem, T newItem, bool allOccurrences = true)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            for (int i = 0; i < list.Count; i++)
            {
                // Static Object.Equals allows both null elements and a null oldItem. When
                // allOccurrences is false, only the first match is replaced.
                if (Object.Equals(list[i], oldItem))
                {
                    list[i] = newItem;

                    if (!allOccurrences)
                        break;
                }
            }
        }

        /// <summary>
        /// The list is changed in place and the same instance is returned. A list of one or two
        /// elements ends up empty.
        /// </summary>
        public static IList<T> TrimEnds<T>(this IList<T> a)
        {
            if (a == null)
                throw new ArgumentNullException("list");

            if (a.Count > 0)
                a.RemoveAt(0);

            if (a.Count > 0)
                a.RemoveAt(a.Count - 1);

            return a;
        }

        /// <summary>
        /// Two null lists are equal; exactly one null list makes them unequal. Otherwise the lists
        /// must have the same length and compare as equal position by position, so order matters.
        /// </summary>
        public static bool AreEqual<T>(IList<T> listA, IList<T> listB)
            where T: IComparable
        {
            if ((listA == null) && (listB == null))
                return true;

            if ((listA != null) && (listB != null))
            {
                if (listA.Count != listB.Count)
                    return false;

                for (int i = 0; i < listA.Count; ++i)
                {
                    if (listA[i].CompareTo(listB[i]) != 0)
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The method enumerates every combination that picks one element from each inner list,
        /// like an odometer in which the last list changes fastest. For example, [a,b] and [x,y,z]
        /// give (a,x), (a,y), (a,z), (b,x) and so on, six in all. Each yielded sequence is lazy and
        /// reads the shared indices array, so it must be enumerated before the outer enumeration
        /// moves on. With no inner lists, the method yields one empty combination.
        /// </summary>
        public static IEnumerable<IEnumerable<IndexedItem<T>>> CartesianProduct<T>(this IList<List<T>> listOfLists)
        {
            var numberOfListsInListOfLists = listOfLists.Count;
            var indices = new int[numberOfListsInListOfLists];

            var listOfListCounts = listOfLists.Select(list => list.Count).ToArray();

            var maximumIndex = numberOfListsInListOfLists - 1;

            while (true)
            {
                yield return Enumerable.Range(0, numberOfListsInListOfLists).Select(i => new IndexedItem<T>(listOfLists[i][indices[i]], indices[i]));

                if (!NextIndices(indices, listOfListCounts, ref maximumIndex))
                    break;
            }
        }

        /// <summary>
        /// This advances the digit at maximumIndex. On overflow, it resets that digit to 0 and
        /// carries into the previous one. It returns false once the carry passes index 0, which
        /// ends the product. For example, with counts [2,3], [0,2] becomes [1,0]; from [1,2], the
        /// carry reaches -1 and the method returns false.
        /// </summary>
        static bool NextIndices(IList<int> indices, IList<int> listOfListCounts, ref int maximumIndex)
        {
            if (maximumIndex < 0)
                return false;

            ++indices[maximumIndex];

            var result = true;
            
            if (indices[maximumIndex] >= listOfListCounts[maximumIndex])
            {
                indices[maximumIndex] = 0;

                --maximumIndex;
                result = NextIndices(indices, listOfListCounts, ref maximumIndex);
                // The decrement and increment around the recursion restore the caller's
                // maximumIndex, so the next call starts again from the last list.
                ++maximumIndex;
            }

            return result;
        }

        /// <summary>
        /// This pairs a chosen element with its position in the inner list it came from.
        /// </summary>
        public sealed class IndexedItem<T>
        {
            public IndexedItem(T item, int index)
            {
                Item = item;
                Index = index;
            }

            public T Item
            {
                get;
                set;
            }

            public int Index
            {
                get;
                set;
            }
        }

        /// <summary>
        /// These Transform overloads project each element into a new list in the same order. The
        /// overloads for counted collections pre-size the result to Count.
        /// </summary>
        public static List<U> Transform<T, U>(this List<T> list, Func<T, U> transformer)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (transformer == null)
                throw new ArgumentNullException("transformer");

            var result = new List<U>(list.Count);

            for (int i = 0; i < list.Count; ++i)
            {
                var item = list[i];
                result.Add(transformer(item));
            }

            return result;
        }

        public static List<U> Transform<T, U>(this IList<T> list, Func<T, U> transformer)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (transformer == null)
                throw new ArgumentNullException("transformer");

            var result = new List<U>(list.Count);

            for (int i = 0; i < list.Count; ++i)
            {
                var item = list[i];
                result.Add(transformer(item));
            }

            return result;
        }

        public static List<U> Transform<T, U>(this ICollection<T> list, Func<T, U> transformer)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (transformer == null)
                throw new ArgumentNullException("transformer");

            var result = new List<U>(list.Count);

            foreach (var item in list)
            {
                result.Add(transformer(item));
            }

            return result;
        }

        public static List<U> Transform<T, U>(this IEnumerable<T> list, Func<T, U> transformer)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (transformer == null)
                throw new ArgumentNullException("transformer");

            // A plain IEnumerable has no count, so the result list grows as it is filled.
            var result = new List<U>();
            list.ForEach(item => result.Add(transformer(item)));

            return result;
        }

        /// <summary>
        /// Extension method that finds the index of the first item that is
        /// the same as, or equal to, the given item. Note that
        /// this implementation is for IReadOnlyList for better performance.
        /// </summary>
        /// <typeparam name="T">The type of the items in the list.</typeparam>
        /// <param name="items">The list of items to search.</param>
        /// <param name="t">The item to look for.</param>
        /// <returns>The index of the matched item, or -1 if no item matched.</returns>
        public static int IndexOf<T>(this IReadOnlyList<T> items, T t)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                // The reference check finds the same instance at once; Object.Equals then handles
                // value equality and null. A null t matches the first null element.
                if (Object.ReferenceEquals(items[i], t))
                    return i;
                if (Object.Equals(items[i], t))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// This keeps the last count elements. A list already shorter than count is left untouched.
        /// For example, with 10 elements and count 3, the first 7 are removed.
        /// </summary>
        public static void KeepLast<T>(this List<T> list, int count)
        {
            if (list.Count < count)
                return;

            list.RemoveFirst(list.Count - count);
        }

        public static void RemoveFirst<T>(this List<T> list, int count)
        {
            // A count at or above Count clears the list instead of asking RemoveRange for more
            // elements than exist.
            if (count >= list.Count)
                list.Clear();
            else
                list.RemoveRange(0, count);
        }

        public static T PeekOrDefault<T>(this Stack<T> stack)
        {
            // An empty stack yields default(T), so a caller cannot tell it apart from a stored
            // default value such as null or 0.
            if (stack.Count <= 0)
                return default(T);

            return stack.Peek();
        }
    }
}
