/*
 * A mutable pair of bounds. The parameterless constructor starts as an inverted empty range (Min
 * is double.MaxValue, Max is the most negative double), so any real value compared against it
 * narrows both bounds.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
	public sealed class MinMax
	{
		public double Min { get; set; }

		public double Max { get; set; }

		public MinMax()
		{
			Min = double.MaxValue;
			Max = double.MinValue;
		}

		public MinMax(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}
}
