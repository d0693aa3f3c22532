/*
 * Moves data between multidimensional arrays and one-dimensional buffers, and copies rectangular
 * blocks between arrays of equal rank. Flatten writes a 2- to 5-dimensional array into a flat
 * array and Unflatten reads a flat array back into one, both visiting elements with the first
 * index changing fastest. A buffer that Flatten filled from position 0 is therefore restored in
 * the same order by the Unflatten of the same rank and lowerBound. Every loop runs from lowerBound
 * (default 1) up to each dimension's upper bound, so slots below lowerBound are never touched. All
 * index arithmetic is checked and throws OverflowException instead of wrapping.
 */
using System;
using System.Collections.Generic;
namespace App.Arrays
{
    // Hilfsroutinen

    internal sealed class ArrayHelper
    {
        public ArrayHelper()
        {
        }

        /// <summary>
        /// Builds a new zero-based array of elementType with the same rank as source, giving every
        /// dimension a length equal to source's upper bound in dimension 0, so the result is a
        /// hypercube: a 5x3 source (upper bounds 4 and 2) yields a 4x4 array.
        /// </summary>
        public static Array CreateUniformArray(Array source, Type elementType, int lowerBound = 1)
        {
            Array result;
            var lengths = new List<int>();
            Array created;
            int lastDimension = checked(source.Rank - 1);
            for (int dimension = 0; dimension <= lastDimension; dimension = checked(dimension + 1))
            {
                lengths.Add(source.GetUpperBound(0));
            }

            // Array.CreateInstance takes the list as lengths; a source with an empty first
            // dimension has upper bound -1, and the negative length makes this call throw
            // ArgumentOutOfRangeException.
            created = Array.CreateInstance(elementType, lengths.ToArray());
            result = created;
            return result;
        }

        /// <summary>
        /// Multiplies the upper bounds of all dimensions. With lowerBound 1 this equals the number
        /// of elements Flatten visits: a 4x3 array has upper bounds 3 and 2, giving 6, matching
        /// indices 1..3 by 1..2. A dimension of length 1 contributes 0 and zeroes the product, and
        /// an empty dimension contributes -1.
        /// </summary>
        public static int GetFlatSize(Array source)
        {
            int result;
            var upperBounds = new List<int>();
            int size;
            int lastDimension = checked(source.Rank - 1);
            for (int dimension = 0; dimension <= lastDimension; dimension = checked(dimension + 1))
            {
                upperBounds.Add(source.GetUpperBound(dimension));
            }

            // Starting at 1 keeps the product neutral before the first factor; every .NET array
            // has rank at least 1, so the loop multiplies at least once.
            size = 1;
            int lastIndex = checked(upperBounds.Count - 1);
            for (int index = 0; index <= lastIndex; index = checked(index + 1))
            {
                size = checked(size * upperBounds[index]);
            }

            result = size;
            return result;
        }

        /// <summary>
        /// Fills target[lowerBound..upper0, lowerBound..upper1] from source[0], source[1], ... with
        /// i0 innermost. For a 4x3 target and lowerBound 1, source[0..2] fill rows 1..3 of column 1
        /// and source[3..5] fill column 2. source must hold at least that many values or
        /// IndexOutOfRangeException is thrown, and extra values are ignored. Both parameters are
        /// ref, but only the target's contents are written.
        /// </summary>
        public static void Unflatten<T>(ref T[] source, ref T[,] target, int lowerBound = 1)
        {
            int index = 0;
            // Last dimension outermost and first innermost gives the first-index-fastest order;
            // this nesting has to match Flatten's or values come back transposed.
            int upper1 = target.GetUpperBound(1);
            for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
            {
                int upper0 = target.GetUpperBound(0);
                for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                {
                    target[i0, i1] = source[index];
                    index = checked(index + 1);
                }
            }
        }

        /// <summary>
        /// Same ordering for three dimensions, always reading from source[0]. With no start offset,
        /// a buffer that Flatten filled from a nonzero targetStart must have its data at the front
        /// before it is passed here.
        /// </summary>
        public static void Unflatten<T>(T[] source, T[,,] target, int lowerBound = 1)
        {
            int index = 0;
            int upper2 = target.GetUpperBound(2);
            for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
            {
                int upper1 = target.GetUpperBound(1);
                for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    int upper0 = target.GetUpperBound(0);
                    for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                    {
                        target[i0, i1, i2] = source[index];
                        index = checked(index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Consumes exactly the product of (upper bound - lowerBound + 1) over the four dimensions,
        /// taking values from the front of source.
        /// </summary>
        public static void Unflatten<T>(T[] source, T[,,,] target, int lowerBound = 1)
        {
            int index = 0;
            int upper3 = target.GetUpperBound(3);
            for (int i3 = lowerBound; i3 <= upper3; i3 = checked(i3 + 1))
            {
                int upper2 = target.GetUpperBound(2);
                for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
                {
                    int upper1 = target.GetUpperBound(1);
                    for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                    {
                        int upper0 = target.GetUpperBound(0);
                        for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                        {
                            target[i0, i1, i2, i3] = source[index];
                            index = checked(index + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes source elements into target starting at targetStart, i0 fastest. The running
        /// index is local and not returned, so a caller appending several arrays to one buffer must
        /// advance targetStart itself, for instance by GetFlatSize when lowerBound is 1.
        /// </summary>
        public static void Flatten<T>(T[,,,] source, T[] target, int lowerBound = 1, int targetStart = 0)
        {
            int index = targetStart;
            int upper3 = source.GetUpperBound(3);
            // When a dimension's upper bound is below lowerBound, for example length 1 with
            // lowerBound 1, its loop runs zero times and nothing is written.
            for (int i3 = lowerBound; i3 <= upper3; i3 = checked(i3 + 1))
            {
                int upper2 = source.GetUpperBound(2);
                for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
                {
                    int upper1 = source.GetUpperBound(1);
                    for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                    {
                        int upper0 = source.GetUpperBound(0);
                        for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                        {
                            target[index] = source[i0, i1, i2, i3];
                            index = checked(index + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Five-dimensional version. On a 2x2x2x2x2 array with lowerBound 1, only index 1 is in
        /// range in each dimension, so just source[1,1,1,1,1] is written, to target[targetStart].
        /// </summary>
        public static void Flatten<T>(T[,,,,] source, T[] target, int lowerBound = 1, int targetStart = 0)
        {
            int index = targetStart;
            int upper4 = source.GetUpperBound(4);
            for (int i4 = lowerBound; i4 <= upper4; i4 = checked(i4 + 1))
            {
                int upper3 = source.GetUpperBound(3);
                for (int i3 = lowerBound; i3 <= upper3; i3 = checked(i3 + 1))
                {
                    int upper2 = source.GetUpperBound(2);
                    for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
                    {
                        int upper1 = source.GetUpperBound(1);
                        for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                        {
                            int upper0 = source.GetUpperBound(0);
                            for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                            {
                                target[index] = source[i0, i1, i2, i3, i4];
                                index = checked(index + 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// target needs room up to targetStart plus the visited count; if it is shorter, the
        /// elements that fit are written before IndexOutOfRangeException is thrown.
        /// </summary>
        public static void Flatten<T>(T[,,] source, T[] target, int lowerBound = 1, int targetStart = 0)
        {
            int index = targetStart;
            int upper2 = source.GetUpperBound(2);
            for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
            {
                int upper1 = source.GetUpperBound(1);
                for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    int upper0 = source.GetUpperBound(0);
                    for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                    {
                        target[index] = source[i0, i1, i2];
                        index = checked(index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// For a 3x3 source, lowerBound 1 and targetStart 5, this writes source[1,1], source[2,1],
        /// source[1,2], source[2,2] into target[5..8], in that order.
        /// </summary>
        public static void Flatten<T>(T[,] source, T[] target, int lowerBound = 1, int targetStart = 0)
        {
            int index = targetStart;
            int upper1 = source.GetUpperBound(1);
            for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
            {
                int upper0 = source.GetUpperBound(0);
                for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                {
                    target[index] = source[i0, i1];
                    index = checked(index + 1);
                }
            }
        }

        /// <summary>
        /// Five-dimensional counterpart of Flatten for the same lowerBound, reading the buffer from
        /// its start.
        /// </summary>
        public static void Unflatten<T>(T[] source, T[,,,,] target, int lowerBound = 1)
        {
            int index = 0;
            int upper4 = target.GetUpperBound(4);
            for (int i4 = lowerBound; i4 <= upper4; i4 = checked(i4 + 1))
            {
                int upper3 = target.GetUpperBound(3);
                for (int i3 = lowerBound; i3 <= upper3; i3 = checked(i3 + 1))
                {
                    int upper2 = target.GetUpperBound(2);
                    for (int i2 = lowerBound; i2 <= upper2; i2 = checked(i2 + 1))
                    {
                        int upper1 = target.GetUpperBound(1);
                        for (int i1 = lowerBound; i1 <= upper1; i1 = checked(i1 + 1))
                        {
                            int upper0 = target.GetUpperBound(0);
                            for (int i0 = lowerBound; i0 <= upper0; i0 = checked(i0 + 1))
                            {
                                target[i0, i1, i2, i3, i4] = source[index];
                                index = checked(index + 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies source[startIndex..end] into target from targetIndex onward, keeping order.
        /// targetIndex is a value parameter, so its advance is not seen by the caller. A startIndex
        /// past the end copies nothing, while a negative one throws on the first read.
        /// </summary>
        public static void CopyRange<T>(T[] source, T[] target, int startIndex, int targetIndex)
        {
            int upper = source.GetUpperBound(0);
            for (int index = startIndex; index <= upper; index = checked(index + 1))
            {
                target[targetIndex] = source[index];
                targetIndex = checked(targetIndex + 1);
            }
        }

        public static void Placeholder(ref double[] values, ref string text)
        {
        }

        public static void Placeholder(ref double[,,,] values, ref string text)
        {
        }

        public static void Placeholder(ref double[,] values, ref string text)
        {
        }

        /// <summary>
        /// Copies the block of source from startIndex to the upper bound in each dimension into
        /// target, starting at targetStart in each dimension, so every index shifts by targetStart
        /// - startIndex. For a 4x4 source, startIndex 1 and targetStart 0, source[1..3,1..3] lands
        /// in target[0..2,0..2]. target must reach targetStart + (upper - startIndex) in each
        /// dimension.
        /// </summary>
        public static void CopyBlock<T>(T[,] source, T[,] target, int startIndex, int targetStart)
        {
            int t0 = targetStart;
            int t1 = targetStart;
            int upper0 = source.GetUpperBound(0);
            for (int i0 = startIndex; i0 <= upper0; i0 = checked(i0 + 1))
            {
                // Resetting the column counter for each row keeps t1 aligned with i1; without it
                // t1 would keep growing across rows and run past the target's bounds.
                t1 = targetStart;
                int upper1 = source.GetUpperBound(1);
                for (int i1 = startIndex; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    target[t0, t1] = source[i0, i1];
                    t1 = checked(t1 + 1);
                }

                t0 = checked(t0 + 1);
            }
        }

        /// <summary>
        /// Three-dimensional block copy with the same shift in every dimension; each target counter
        /// moves only with its own source index.
        /// </summary>
        public static void CopyBlock<T>(T[,,] source, T[,,] target, int startIndex, int targetStart)
        {
            int t0 = targetStart;
            int t1 = targetStart;
            int t2 = targetStart;
            int upper0 = source.GetUpperBound(0);
            for (int i0 = startIndex; i0 <= upper0; i0 = checked(i0 + 1))
            {
                // t1 restarts with every i0 and t2 with every i1, so target[t0,t1,t2] always
                // equals source index - startIndex + targetStart in each dimension.
                t1 = targetStart;
                int upper1 = source.GetUpperBound(1);
                for (int i1 = startIndex; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    t2 = targetStart;
                    int upper2 = source.GetUpperBound(2);
                    for (int i2 = startIndex; i2 <= upper2; i2 = checked(i2 + 1))
                    {
                        target[t0, t1, t2] = source[i0, i1, i2];
                        t2 = checked(t2 + 1);
                    }

                    t1 = checked(t1 + 1);
                }

                t0 = checked(t0 + 1);
            }
        }

        /// <summary>
        /// Four-dimensional block copy: with startIndex 2 and targetStart 1, source[2,2,2,2] goes
        /// to target[1,1,1,1] and source[3,2,2,2] to target[2,1,1,1].
        /// </summary>
        public static void CopyBlock<T>(T[,,,] source, T[,,,] target, int startIndex, int targetStart)
        {
            int t0 = targetStart;
            int t1 = targetStart;
            int t2 = targetStart;
            int t3 = targetStart;
            int upper0 = source.GetUpperBound(0);
            for (int i0 = startIndex; i0 <= upper0; i0 = checked(i0 + 1))
            {
                t1 = targetStart;
                int upper1 = source.GetUpperBound(1);
                for (int i1 = startIndex; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    t2 = targetStart;
                    int upper2 = source.GetUpperBound(2);
                    for (int i2 = startIndex; i2 <= upper2; i2 = checked(i2 + 1))
                    {
                        t3 = targetStart;
                        int upper3 = source.GetUpperBound(3);
                        for (int i3 = startIndex; i3 <= upper3; i3 = checked(i3 + 1))
                        {
                            target[t0, t1, t2, t3] = source[i0, i1, i2, i3];
                            t3 = checked(t3 + 1);
                        }

                        t2 = checked(t2 + 1);
                    }

                    t1 = checked(t1 + 1);
                }

                t0 = checked(t0 + 1);
            }
        }

        /// <summary>
        /// Five-dimensional block copy. The inner counters are reset before each of their loops, so
        /// only t0 depends on its initial value; the mapping is the same shift by targetStart -
        /// startIndex in every dimension.
        /// </summary>
        public static void CopyBlock<T>(T[,,,,] source, T[,,,,] target, int startIndex, int targetStart)
        {
            int t0 = targetStart;
            int t1 = targetStart;
            int t2 = targetStart;
            int t3 = targetStart;
            int t4 = targetStart;
            int upper0 = source.GetUpperBound(0);
            for (int i0 = startIndex; i0 <= upper0; i0 = checked(i0 + 1))
            {
                t1 = targetStart;
                int upper1 = source.GetUpperBound(1);
                for (int i1 = startIndex; i1 <= upper1; i1 = checked(i1 + 1))
                {
                    t2 = targetStart;
                    int upper2 = source.GetUpperBound(2);
                    for (int i2 = startIndex; i2 <= upper2; i2 = checked(i2 + 1))
                    {
                        t3 = targetStart;
                        int upper3 = source.GetUpperBound(3);
                        for (int i3 = startIndex; i3 <= upper3; i3 = checked(i3 + 1))
                        {
                            t4 = targetStart;
                            int upper4 = source.GetUpperBound(4);
                            for (int i4 = startIndex; i4 <= upper4; i4 = checked(i4 + 1))
                            {
                                target[t0, t1, t2, t3, t4] = source[i0, i1, i2, i3, i4];
                                t4 = checked(t4 + 1);
                            }

                            t3 = checked(t3 + 1);
                        }

                        t2 = checked(t2 + 1);
                    }

                    t1 = checked(t1 + 1);
                }

                t0 = checked(t0 + 1);
            }
        }
    }
}
