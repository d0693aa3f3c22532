// Stand-in for Microsoft.SqlServer.Types: SqlGeometry, SqlGeometryBuilder and OpenGisGeometryType as the
// geometry and meshing code calls them, computed with NetTopologySuite (planar geometry, 1-based indices,
// null instances propagate null results as in SQL Server).
using System.Data.SqlTypes;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.IO;

namespace Microsoft.SqlServer.Types
{
	/// <summary>
	/// The library's enum also has multi-geometry, collection and curve members, but this stub
	/// keeps three, and SqlGeometryBuilder builds a polygon for any type but Point and LineString.
	/// </summary>
	public enum OpenGisGeometryType
	{
		Point = 1,
		LineString = 2,
		Polygon = 3,
	}

	public class SqlGeometry
	{
		private readonly Geometry geometry;

		/// <summary>A null geometry (IsNull is true).</summary>
		public SqlGeometry()
		{
		}

		internal SqlGeometry(Geometry geometry)
		{
			this.geometry = geometry;
		}

		public static SqlGeometry Null => new SqlGeometry();

		public bool IsNull => geometry == null;

		public SqlDouble STX => !IsNull && geometry is Point point ? new SqlDouble(point.X) : SqlDouble.Null;

		public SqlDouble STY => !IsNull && geometry is Point point ? new SqlDouble(point.Y) : SqlDouble.Null;

		public static SqlGeometry STGeomFromWKB(SqlBytes wkbGeometry, int srid)
		{
			if (wkbGeometry.IsNull)
				return Null;
			var read = new WKBReader().Read(wkbGeometry.Value);
			read.SRID = srid;
			return new SqlGeometry(read);
		}

		public SqlBoolean STIsValid() => IsNull ? SqlBoolean.Null : new SqlBoolean(geometry.IsValid);

		public SqlGeometry MakeValid()
		{
			if (IsNull || geometry.IsValid)
				return this;
			return new SqlGeometry(GeometryFixer.Fix(geometry));
		}

		public SqlDouble STArea() => IsNull ? SqlDouble.Null : new SqlDouble(geometry.Area);

		public SqlGeometry STIntersection(SqlGeometry other)
		{
			// SQL Server returns null when the two SRIDs differ, but this stub ignores SRIDs and
			// intersects anyway.
			if (IsNull || other == null || other.IsNull)
				return Null;
			return new SqlGeometry(geometry.Intersection(other.geometry));
		}

		public SqlBoolean STContains(SqlGeometry other)
		{
			// SQL Server also returns null here for mismatched SRIDs, which this stub does not
			// check.
			if (IsNull || other == null || other.IsNull)
				return SqlBoolean.Null;
			return new SqlBoolean(geometry.Contains(other.geometry));
		}

		public SqlInt32 STNumGeometries()
		{
			if (IsNull)
				return SqlInt32.Null;
			return new SqlInt32(geometry.IsEmpty ? 0 : geometry.NumGeometries);
		}

		public SqlGeometry STGeometryN(int n)
		{
			if (IsNull || n < 1 || n > STNumGeometries().Value)
				return Null;
			return new SqlGeometry(geometry.GetGeometryN(n - 1));
		}

		public SqlBoolean STIsEmpty() => IsNull ? SqlBoolean.Null : new SqlBoolean(geometry.IsEmpty);

		/// <summary>Polygons are closed; line strings when their ends meet; collections when every member is; points and empty geometries are not.</summary>
		public SqlBoolean STIsClosed() => IsNull ? SqlBoolean.Null : new SqlBoolean(IsClosed(geometry));

		public SqlInt32 STNumPoints() => IsNull ? SqlInt32.Null : new SqlInt32(geometry.NumPoints);

		public SqlGeometry STPointN(int n)
		{
			if (IsNull || n < 1 || n > geometry.NumPoints)
				return Null;
			var point = geometry.Factory.CreatePoint(geometry.Coordinates[n - 1]);
			return new SqlGeometry(point);
		}

		public SqlChars STAsText() => IsNull ? SqlChars.Null : new SqlChars(new WKTWriter().Write(geometry).ToCharArray());

		private static bool IsClosed(Geometry g)
		{
			if (g.IsEmpty)
				return false;
			switch (g)
			{
				case Point _:
					return false;
				case LineString line:
					return line.IsClosed;
				case Polygon _:
					return true;
				case GeometryCollection collection:
					for (int i = 0; i < collection.NumGeometries; i++)
					{
						if (!IsClosed(collection.GetGeometryN(i)))
							return false;
					}
					return true;
				default:
					return false;
			}
		}
	}
}
