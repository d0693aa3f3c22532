using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    [Serializable]
    public sealed class SingleValueEnvelope
    {
        public SingleValueEnvelope() { }

        /// <summary>
        /// Copies all four fields. A null source throws NullReferenceException rather than
        /// ArgumentNullException.
        /// </summary>
        public SingleValueEnvelope(SingleValueEnvelope other)
        {
            MaxPositiveLoadCombinationIndex = other.MaxPositiveLoadCombinationIndex;
            MinNegativeLoadCombinationIndex = other.MinNegativeLoadCombinationIndex;
            MaxPositiveValue = other.MaxPositiveValue;
            MinNegativeValue = other.MinNegativeValue;
        }

        /// <summary>
        /// Gets the load combination index corresponding to <see cref="MaxPositiveValue"/>.
        /// </summary>
        /// <value>The load combination index corresponding to maximum value.</value>
        public Int32 MaxPositiveLoadCombinationIndex { get; set; }

        /// <summary>
        /// Gets the load combination index corresponding to <see cref="MinNegativeValue"/>.
        /// </summary>
        /// <value>The load combination index corresponding to minimum value.</value>
        public Int32 MinNegativeLoadCombinationIndex { get; set; }

        /// <summary>
        /// Gets the maximum positive value.
        /// </summary>
        /// <value>The maximum positive value.</value>
        public Single MaxPositiveValue { get; set; }

        /// <summary>
        /// Gets the minimum negative value.
        /// </summary>
        /// <value>The minimum negative value.</value>
        public Single MinNegativeValue { get; set; }

        /// <summary>
        /// Evaluates the specified value and
        /// if more than any stored so far updates the envelop
        /// to reflect the new maximum and minimum values.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="loadCombinationIndex">
        /// Index of the load combination corresponding to action
        /// with respect to which value has been calculated.
        /// </param>
        public void TrackValue(Single value, Int32 loadCombinationIndex)
        {
            // Values with magnitude of Single.Epsilon or less, including zero, are ignored, so a
            // zero never becomes a governing value.
            if (Math.Abs(value) > Single.Epsilon)
            {
                // Both extremes start at 0, so the envelope only records values of the right sign.
                // If every value is positive, MinNegativeValue stays 0 with index 0, and the same
                // holds the other way round.
                if (value > 0)
                {
                    // Strictly greater, so on a tie the earlier combination keeps its index. For
                    // example, 5 from combination 2 and then 5 from combination 4 leaves index 2.
                    if (value > MaxPositiveValue)
                    {
                        this.MaxPositiveValue = value;
                        this.MaxPositiveLoadCombinationIndex = loadCombinationIndex;
                    }
                }
                else
                {
                    // Strictly less, so a more negative value wins and the first combination wins
                    // a tie.
                    if (value < MinNegativeValue)
                    {
                        this.MinNegativeValue = value;
                        this.MinNegativeLoadCombinationIndex = loadCombinationIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites both extremes without comparing, and skips the sign rules that TrackValue
        /// applies. The maxNeg argument is stored as MinNegativeValue.
        /// </summary>
        public void SetExtremes(Single maxPos, Int32 maxPosIndex, Single maxNeg, Int32 maxNegIndex)
        {
            this.MaxPositiveValue = maxPos;
            this.MaxPositiveLoadCombinationIndex = maxPosIndex;
            this.MinNegativeValue = maxNeg;
            this.MinNegativeLoadCombinationIndex = maxNegIndex;
        }
    }
}
