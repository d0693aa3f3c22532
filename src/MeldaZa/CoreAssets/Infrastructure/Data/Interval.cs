using System;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
	/// <summary>
	/// A range of one coordinate, from Start to End as given (Start may be the larger one).
	/// </summary>
	public readonly struct Interval
	{
		private const double Tolerance = 1e-9;

		public Interval(double start, double end)
		{
			Start = start;
			End = end;
		}

		public double Start { get; }

		public double End { get; }

		private double Min => Math.Min(Start, End);

		private double Max => Math.Max(Start, End);

		public bool IsEmpty() => Max - Min < Tolerance;

		/// <summary>
		/// True when both ranges cover the same span, whichever way each was given.
		/// </summary>
		public bool DefinesSameRange(Interval other) => Math.Abs(Min - other.Min) < Tolerance && Math.Abs(Max - other.Max) < Tolerance;

		/// <summary>
		/// The parts of this range that the other range does not cover, in increasing order.
		/// </summary>
		public IEnumerable<Interval> DisjointIntervals(Interval other)
		{
			if (other.Max <= Min || other.Min >= Max)
			{
				yield return new Interval(Min, Max);
				yield break;
			}
			if (other.Min > Min)
				yield return new Interval(Min, other.Min);
			if (other.Max < Max)
				yield return new Interval(other.Max, Max);
		}
	}
}
