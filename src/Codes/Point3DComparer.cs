/*
 * Orders points of two different point types. The Infrastructure type uses its own CompareTo. The
 * devDept type is compared by X, then Y, then Z, and null sorts before any point.
 */
using System.Collections.Generic;
using devDept.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace Codes
{
	internal sealed class Point3DComparer : IComparer<devDept.Geometry.Point3D>, IComparer<MeldaZa.CoreAssets.Infrastructure.Data.Point3D>
	{
		public int Compare(MeldaZa.CoreAssets.Infrastructure.Data.Point3D a, MeldaZa.CoreAssets.Infrastructure.Data.Point3D b)
		{
			return a.CompareTo(b);
		}

		/// <summary>
		/// This explicit implementation is reachable only through
		/// IComparer&lt;devDept.Geometry.Point3D&gt;. For example, (1,5,0) against (1,2,9) ties on
		/// X and returns a positive value from Y.
		/// </summary>
		int IComparer<devDept.Geometry.Point3D>.Compare(devDept.Geometry.Point3D a, devDept.Geometry.Point3D b)
		{
			if (ReferenceEquals(a, b))
			{
				return 0;
			}

			if (ReferenceEquals(b, null))
			{
				return 1;
			}

			if (ReferenceEquals(a, null))
			{
				return -1;
			}

			int x = a.X.CompareTo(b.X);
			if (x != 0)
			{
				return x;
			}

			int y = a.Y.CompareTo(b.Y);
			if (y != 0)
			{
				return y;
			}

			return a.Z.CompareTo(b.Z);
		}
	}
}
