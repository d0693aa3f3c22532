/*
 * Breaks a count of elements into consecutive inclusive index ranges of at most chunkSize items,
 * computed lazily. Each SegmentRange holds both the position in the whole sequence and the
 * position within its own chunk.
 */
using System.Collections.Generic;

namespace Pagination
{
    internal static class SegmentSplitter
    {
        public static IEnumerable<SegmentRange> SplitSegments(int chunkSize, int numberOfElements)
        {
            // Zero or a negative count yields nothing. Because this is an iterator, no check runs
            // until enumeration starts.
            if (numberOfElements <= 0)
            {
                yield break;
            }

            // A count that fits in one chunk gives a single range where the absolute and relative
            // indexes are the same.
            if (numberOfElements <= chunkSize)
            {
                yield return new SegmentRange(0, numberOfElements - 1, 0, numberOfElements - 1);
                yield break;
            }

            // chunkSize must be positive, because zero would throw DivideByZeroException here.
            // Example: 25 elements with chunkSize 10 give 2 full chunks and a remainder of 5.
            int numberOfChunks = numberOfElements / chunkSize;
            int remainderChunk = numberOfElements % chunkSize;

            // For the example, this yields absolute 0–9 and 10–19, each with relative 0–9.
            for (int chunkNumber = 0; chunkNumber < numberOfChunks; chunkNumber++)
            {
                yield return
                    new SegmentRange(
                        chunkNumber * chunkSize,
                        (chunkNumber * chunkSize) + chunkSize - 1,
                        0, chunkSize - 1);
            }

            // Yields the short tail, absolute 20–24 with relative 0–4. It is skipped when the
            // count divides evenly.
            if (remainderChunk > 0)
            {
                yield return
                    new SegmentRange(
                        numberOfChunks * chunkSize,
                        (numberOfChunks * chunkSize) + remainderChunk - 1,
                        0,
                        remainderChunk - 1);
            }
        }
    }

    /// <summary>
    /// An immutable pair of inclusive ranges. The relative range always starts at 0 and has the
    /// same length as the absolute range.
    /// </summary>
    internal sealed class SegmentRange
    {
        public SegmentRange(int absoluteStart, int absoluteEnd, int relativeStart, int relativeEnd)
        {
            AbsoluteStart = absoluteStart;
            AbsoluteEnd = absoluteEnd;
            RelativeStart = relativeStart;
            RelativeEnd = relativeEnd;
        }

        public int AbsoluteStart { get; private set; }

        public int AbsoluteEnd { get; private set; }

        public int RelativeStart { get; private set; }

        public int RelativeEnd { get; private set; }

        /// <summary>
        /// The ends are inclusive, so a range of 20–24 gives a Count of 5.
        /// </summary>
        public int Count
        {
            get { return AbsoluteEnd - AbsoluteStart + 1; }
        }
    }

}
