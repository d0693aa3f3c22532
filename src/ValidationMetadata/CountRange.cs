namespace ValidationMetadata
{
    using System;

    /// <summary>
    /// Range of whole numbers; values are kept without decimals.
    /// </summary>
    public sealed class CountRange : ValueRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountRange"/> class.
        /// </summary>
        public CountRange(
        System.Nullable<double> min,
        System.Nullable<double> max,
        bool includeMin = true,
        bool includeMax = true)
        : base(min, max, includeMin, includeMax, 2)
        {
            // Overrides the precision of 2 passed to the base constructor, so limits of this range
            // are rounded to whole numbers when converted without an explicit precision.
            Precision = 0;
        }

        /// <summary>
        /// Copies range
        /// </summary>
        /// <returns>New range with the same values</returns>
        public override ValueRange Clone()
        {
            return new ValueRange(Min, Max, IncludeMin, IncludeMax, Precision);
        }
    }
}
