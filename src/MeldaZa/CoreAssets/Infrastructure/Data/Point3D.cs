/*
 * Holds a mutable point of three doubles that is ordered by X, then Y, then Z. The properties read
 * and write the internal fields directly, and Offset moves the point in place. Subtract gives the
 * vector between two points, and Add delegates to Vector3D2. Equality compares coordinates
 * exactly, with no tolerance.
 */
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

		/// <summary>
		/// Z is set to zero, so the point lies in the drawing plane.
		/// </summary>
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

		/// <summary>
		/// Moves the point in place by the given offsets.
		/// </summary>
		public void Offset(double offsetX, double offsetY, double offsetZ)
		{
			// Point3D is a value type, so this changes only the variable it is called on. A copy
			// returned by a property or an indexer stays unchanged.
			XField += offsetX;
			YField += offsetY;
			ZField += offsetZ;
		}

		public static Point3D Add(Point3D point, Vector3D2 vector)
		{
			return Vector3D2.AddToPoint3D(vector, point);
		}

		/// <summary>
		/// The vector from point2 to point1.
		/// </summary>
		public static Vector3D2 Subtract(Point3D point1, Point3D point2)
		{
			// For example, point1 (3, 5, 1) and point2 (1, 1, 1) give the vector (2, 4, 0).
			return new Vector3D2(point1.XField - point2.XField, point1.YField - point2.YField, point1.ZField - point2.ZField);
		}

		public static bool AreEqual(Point3D point1, Point3D point2)
		{
			return point1 == point2;
		}

		/// <summary>
		/// Whether the points have the same X and Y (Z is ignored).
		/// </summary>
		public static bool EqualXY(Point3D point1, Point3D point2)
		{
			return point1.XField == point2.XField && point1.YField == point2.YField;
		}

		public static bool NotEqualXY(Point3D point1, Point3D point2)
		{
			return !EqualXY(point1, point2);
		}

		public int CompareTo(Point3D other)
		{
			// For example, (1, 9, 0) against (2, 0, 0) gives -1 from X alone, and Y is never
			// compared.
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
			// double.Equals counts NaN as equal to NaN, while operator == does not.
			return obj is Point3D other && X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
		}

		public override int GetHashCode()
		{
			return (X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
		}

		public override string ToString()
		{
			// The numbers are formatted in the current culture, so a decimal comma can run into
			// the ", " separators.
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
