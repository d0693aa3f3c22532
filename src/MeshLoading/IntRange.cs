/*
 * Describes a span of integers that includes both of its ends, with counting and containment
 * tests.
 */
using System;

namespace MeshLoading
{
    internal sealed class IntRange
    {
        private int _from;
        private int _to;

        public IntRange(int from, int to)
        {
            From = from;
            To = to;
        }

        public IntRange()
        { }

        public int From
        {
            get
            {
                return _from;
            }
            set
            {
                _from = value;
            }
        }

        public int To
        {
            get
            {
                return _to;
            }
            set
            {
                _to = value;
            }
        }

        /// <summary>
        /// Counts both ends, so 3..7 gives 5. A range built with the empty constructor is 0..0 and
        /// counts 1. Nothing stops To from being below From, which gives zero or negative counts.
        /// </summary>
        public int Count
        {
            get
            {
                return To - From + 1;
            }
        }

        public void SetRange(int from, int to)
        {
            From = from;
            To = to;
        }

        /// <summary>
        /// Sets both ends to -1. Afterwards Count is still 1 and Contains(-1) returns true, so a
        /// reset range is not empty as far as these members are concerned.
        /// </summary>
        public void Reset()
        {
            From = -1;
            To = -1;
        }

        public bool Contains(int value)
        {
            return value >= From && value <= To;
        }

        /// <summary>
        /// True when other lies wholly inside this range, ends included; 4..6 is inside 3..7, but
        /// 2..5 is not.
        /// </summary>
        public bool Contains(IntRange other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return other.From >= From && other.To <= To;
        }
    }
}
