using System;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
	/// <summary>
	/// A point in space; ordered by X, then Y, then Z.
	/// </summary>
	[Serializable]
	public struct Point3D : IComparable<Point3D>
	{
		internal double XField;

		internal double YField;

		internal double ZField;

		public Point3D(double x, double y, double z)
		{
			XField = x;
			YField = y;
			ZField = z;
		}

		public Point3D(double x, double y)
			: this(x, y, 0.0)
		{
		}

		public Point3D(Point point)
			: this(point.X, point.Y, 0.0)
		{
		}

		public double X
		{
			get { return XField; }
			set { XField = value; }
		}

		public double Y
		{
			get { return YField; }
			set { YField = value; }
		}

		public double Z
		{
			get { return ZField; }
			set { ZField = value; }
		}

		public int CompareTo(Point3D other)
		{
			int result = X.CompareTo(other.X);
			if (result == 0)
			{
				result = Y.CompareTo(other.Y);
			}
			if (result == 0)
			{
				result = Z.CompareTo(other.Z);
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			return obj is Point3D other && X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
		}

		public override int GetHashCode()
		{
			return (X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
		}

		public override string ToString()
		{
			return X + ", " + Y + ", " + Z;
		}

		public static bool operator ==(Point3D point1, Point3D point2)
		{
			return point1.X == point2.X && point1.Y == point2.Y && point1.Z == point2.Z;
		}

		public static bool operator !=(Point3D point1, Point3D point2)
		{
			return !(point1 == point2);
		}
	}
}
