using System;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
	/// <summary>
	/// An axis-aligned rectangle given by its left-top corner and its size. The empty rectangle
	/// contains no point.
	/// </summary>
	[Serializable]
	public struct Rect
	{
		private double x;

		private double y;

		private double width;

		private double height;

		public Rect(double x, double y, double width, double height)
		{
			if (width < 0.0 || height < 0.0)
			{
				throw new ArgumentException("Width and height must not be negative.");
			}
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The smallest rectangle holding both points.
		/// </summary>
		public Rect(Point point1, Point point2)
		{
			x = Math.Min(point1.X, point2.X);
			y = Math.Min(point1.Y, point2.Y);
			width = Math.Abs(point2.X - point1.X);
			height = Math.Abs(point2.Y - point1.Y);
		}

		/// <summary>
		/// Has a negative width, which no other rectangle has.
		/// </summary>
		public static Rect Empty { get; } = CreateEmpty();

		public bool IsEmpty => width < 0.0;

		public double X => x;

		public double Y => y;

		public double Width => width;

		public double Height => height;

		public double Left => x;

		public double Top => y;

		public double Right => x + width;

		public double Bottom => y + height;

		public bool Contains(double pointX, double pointY)
		{
			if (IsEmpty)
			{
				return false;
			}
			return pointX >= x && pointX - width <= x && pointY >= y && pointY - height <= y;
		}

		private static Rect CreateEmpty()
		{
			Rect rect = default(Rect);
			rect.x = double.PositiveInfinity;
			rect.y = double.PositiveInfinity;
			rect.width = double.NegativeInfinity;
			rect.height = double.NegativeInfinity;
			return rect;
		}
	}
}
