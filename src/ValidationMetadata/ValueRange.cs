namespace ValidationMetadata
{
    using System;
    using MeldaZa.CoreAssets.Units.Formatters;

    /// <summary>
    /// Allowed range of an input value: an optional minimum and maximum, each included or
    /// excluded, and the number of decimals the values are shown with.
    /// </summary>
    public class ValueRange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueRange"/> class.
        /// </summary>
        public ValueRange(double? min, double? max, bool includeMin, bool includeMax, int precision)
        {
            Min = min;
            Max = max;
            IncludeMin = includeMin;
            IncludeMax = includeMax;
            Precision = precision;
        }

        public double? Min { get; set; }

        public double? Max { get; set; }

        public bool IncludeMin { get; }

        public bool IncludeMax { get; }

        /// <summary>
        /// Number of decimals the limits and values are shown with.
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Factor from the stored values to the shown ones; 1 for a plain range.
        /// </summary>
        public virtual double DisplayValueMultiplier => 1.0;

        /// <summary>
        /// Formats values of this range with <see cref="Precision"/> decimals.
        /// </summary>
        public IUnitValueFormatter Formatter => new FloatingPointUnitValueFormatter(Precision);

        /// <summary>
        /// Maps a value onto the scale the limits are given in; a plain range has a linear scale,
        /// so the value is returned unchanged.
        /// </summary>
        public virtual double RemapExponentialScale(double value)
        {
            return value;
        }

        /// <summary>
        /// Returns the limits after checking that the minimum is not above the maximum.
        /// </summary>
        public Tuple<double?, double?> GetValidatedValues()
        {
            if (Min.HasValue && Max.HasValue && Min.Value > Max.Value)
            {
                throw new InvalidOperationException("The minimum of the range is greater than its maximum.");
            }

            return Tuple.Create(Min, Max);
        }

        /// <summary>
        /// Copies range
        /// </summary>
        /// <returns>New range with the same values</returns>
        public virtual ValueRange Clone()
        {
            return new ValueRange(Min, Max, IncludeMin, IncludeMax, Precision);
        }
    }
}
