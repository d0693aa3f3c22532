/*
 * Lazily merges consecutive ranges whenever the caller's isAdjacent says that one range ends where
 * the next begins, and offers a plain double clamp. Because MergeAdjacent is an iterator, its
 * argument checks run only when enumeration begins, not at the call.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

using System;
using System.Buffers;
using System.Collections.Generic;

namespace GeometryCalculations
{
    internal static class RangeMergeExtensions
    {
        public static System.Collections.Generic.IEnumerable<MeldaZa.CoreAssets.Geometry.Data.IRange<T>> MergeAdjacent<T>(
            this System.Collections.Generic.IEnumerable<MeldaZa.CoreAssets.Geometry.Data.IRange<T>> source,
            System.Func<T, T, bool> isAdjacent)
        {
            if (source == null)
                throw new System.ArgumentNullException(nameof(source));
            if (isAdjacent == null)
                throw new System.ArgumentNullException(nameof(isAdjacent));

            // current holds the run being built. Each range is compared only with the run before
            // it, so ranges that touch but are not neighbours in the sequence are never merged.
            MeldaZa.CoreAssets.Geometry.Data.IRange<T> current = null;
            foreach (var range in source)
            {
                if (current == null)
                {
                    current = range;
                    continue;
                }

                // Example with equality as isAdjacent: [0,2], [2,5], [7,9] yields [0,5] then
                // [7,9]. The 2 meets the 2, so the first two merge; 5 does not meet 7, so [0,5] is
                // emitted.
                if (!isAdjacent(current.End, range.Start))
                {
                    yield return current;
                    current = range;
                    continue;
                }

                // The current range's own Create builds the merged range, keeping its start and
                // taking the later range's end.
                current = current.Create(current.Start, range.End);
            }

            // An empty source leaves current null and yields nothing; otherwise the last run is
            // emitted here.
            if (current != null)
                yield return current;
        }

        public static double Clamp(double value, double min, double max)
        {
            // When min exceeds max the result is always max; for example, Clamp(5, 10, 3) gives 3.
            return System.Math.Min(System.Math.Max(value, min), max);
        }
    }
}
