/*
 * Holds a two-dimensional point as a mutable pair of doubles, which data-contract serialization
 * writes as required X then Y members. Arithmetic pairs points with Vector: a point plus or minus
 * a vector gives a point, and a point minus a point gives a vector. Equality, hashing and ordering
 * all use X then Y, and every string form goes through ConvertToString.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
	[StructLayout(LayoutKind.Sequential)]
	[Serializable]
	[DataContract(Namespace = "http://meldaza.org/schemas/xml/spSPL/Infrastructure/1_0_0/", Name = "Point")]
	public struct Point : IFormattable, IComparable<Point>
	{
		/// <summary>
		/// The X and Y properties set these fields without checks, so NaN and infinities can be
		/// stored.
		/// </summary>
		internal double XField;

		internal double YField;

		[DataMember(Name = "X", Order = 0, IsRequired = true)]
		public double X
		{
			get
			{
				return XField;
			}
			set
			{
				XField = value;
			}
		}

		[DataMember(Name = "Y", Order = 1, IsRequired = true)]
		public double Y
		{
			get
			{
				return YField;
			}
			set
			{
				YField = value;
			}
		}

		public Point(double xField, double yField)
		{
			XField = xField;
			YField = yField;
		}

		public Point(Point other)
		{
			XField = other.XField;
			YField = other.YField;
		}

		/// <summary>
		/// A copy of the point with the given X.
		/// </summary>
		public Point SetX(double x)
		{
			// For (1, 2), SetX(5) returns (5, 2) and leaves this point unchanged.
			return new Point(x, YField);
		}

		public Vector ToVector()
		{
			return new Vector(XField, YField);
		}

		/// <summary>
		/// double.Equals treats NaN as equal to NaN, so this differs from == for points with NaN
		/// coordinates.
		/// </summary>
		public static bool Equals(Point point1, Point point2)
		{
			if (point1.X.Equals(point2.X))
			{
				return point1.Y.Equals(point2.Y);
			}
			return false;
		}

		public int CompareTo(Point other)
		{
			// Y only breaks ties: (1, 5) against (1, 3) has equal X, so comparing 5 to 3 gives a
			// positive result.
			int num = XField.CompareTo(other.XField);
			if (num == 0)
			{
				num = YField.CompareTo(other.YField);
			}
			return num;
		}

		public override bool Equals(object obj)
		{
			if (obj is Point)
			{
				return Equals(this, (Point)obj);
			}
			return false;
		}

		public bool Equals(Point value)
		{
			return Equals(this, value);
		}

		public override int GetHashCode()
		{
			// Multiplication binds before XOR, so the X hash is scaled by 397 before Y is mixed
			// in.
			return XField.GetHashCode() * 397 ^ YField.GetHashCode();
		}

		public override string ToString()
		{
			return ConvertToString(null, null);
		}

		public string ToString(IFormatProvider provider)
		{
			return ConvertToString(null, provider);
		}

		internal string ConvertToString(string format, IFormatProvider provider)
		{
			char separator = ListSeparatorHelper.GetListSeparator(provider);
			// With format "F1" and separator ';', the point (1.5, 2) formats as "1.5;2.0".
			return string.Format(provider, "{1:" + format + "}{0}{2:" + format + "}", separator, XField, YField);
		}

		/// <summary>
		/// Mutates in place, so calling it on a copy, such as one returned by a property, leaves
		/// the original unchanged.
		/// </summary>
		public void Offset(double offsetX, double offsetY)
		{
			XField += offsetX;
			YField += offsetY;
		}

		public static Point Add(Point point, Vector vector)
		{
			return new Point(point.XField + vector.X, point.YField + vector.Y);
		}

		public static Point Subtract(Point point, Vector vector)
		{
			return new Point(point.XField - vector.X, point.YField - vector.Y);
		}

		public static Vector Subtract(Point point1, Point point2)
		{
			return new Vector(point1.XField - point2.XField, point1.YField - point2.YField);
		}

		public double DistanceTo(Point point)
		{
			double num = point.X - X;
			double num2 = point.Y - Y;
			// From (0, 0) to (3, 4) this gives sqrt(9 + 16) = 5.
			return Math.Sqrt(num * num + num2 * num2);
		}

		string IFormattable.ToString(string format, IFormatProvider provider)
		{
			return ConvertToString(format, provider);
		}

		public static explicit operator Size(Point point)
		{
			// Signs are dropped, so (-3, 4) becomes a size of 3 by 4.
			return new Size(Math.Abs(point.XField), Math.Abs(point.YField));
		}

		public static explicit operator Vector(Point point)
		{
			return new Vector(point.XField, point.YField);
		}

		public static bool operator ==(Point point1, Point point2)
		{
			if (point1.X == point2.X)
			{
				return point1.Y == point2.Y;
			}
			return false;
		}

		public static bool operator !=(Point point1, Point point2)
		{
			return !(point1 == point2);
		}

		public static Point operator +(Point point, Vector vector)
		{
			return new Point(point.XField + vector.X, point.YField + vector.Y);
		}

		public static Point operator +(Point point, Point other)
		{
			return new Point(point.XField + other.XField, point.YField + other.YField);
		}

		public static Point operator -(Point point, Vector vector)
		{
			return new Point(point.XField - vector.X, point.YField - vector.Y);
		}

		public static Vector operator -(Point point1, Point point2)
		{
			return new Vector(point1.XField - point2.XField, point1.YField - point2.YField);
		}
	}
}
