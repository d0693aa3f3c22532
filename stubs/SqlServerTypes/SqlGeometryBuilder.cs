// Stand-in for Microsoft.SqlServer.Types: SqlGeometryBuilder, building one point, line string or polygon
// (rings as figures) into a NetTopologySuite geometry.
using System.Collections.Generic;
using NetTopologySuite.Geometries;

namespace Microsoft.SqlServer.Types
{
	public class SqlGeometryBuilder
	{
		private int srid;
		private OpenGisGeometryType type;
		private readonly List<List<Coordinate>> figures = new List<List<Coordinate>>();
		private List<Coordinate> figure;
		private SqlGeometry constructed;

		/// <summary>The geometry made by EndGeometry.</summary>
		public SqlGeometry ConstructedGeometry => constructed;

		public void SetSrid(int srid)
		{
			this.srid = srid;
		}

		/// <summary>
		/// The library throws unless SetSrid comes before BeginGeometry and the calls come in
		/// order, but this stub checks no order and uses SRID 0 when SetSrid is never called.
		/// </summary>
		public void BeginGeometry(OpenGisGeometryType type)
		{
			this.type = type;
			figures.Clear();
			constructed = null;
		}

		public void BeginFigure(double x, double y)
		{
			figure = new List<Coordinate> { new Coordinate(x, y) };
		}

		public void AddLine(double x, double y)
		{
			figure.Add(new Coordinate(x, y));
		}

		public void EndFigure()
		{
			figures.Add(figure);
			figure = null;
		}

		public void EndGeometry()
		{
			var factory = new GeometryFactory(new PrecisionModel(), srid);
			Geometry geometry;
			switch (type)
			{
				case OpenGisGeometryType.Point:
					geometry = figures.Count == 0 ? factory.CreatePoint() : factory.CreatePoint(figures[0][0]);
					break;
				case OpenGisGeometryType.LineString:
					geometry = factory.CreateLineString(figures.Count == 0 ? new Coordinate[0] : figures[0].ToArray());
					break;
				default:
					if (figures.Count == 0)
					{
						geometry = factory.CreatePolygon();
						break;
					}
					var holes = new LinearRing[figures.Count - 1];
					for (int i = 1; i < figures.Count; i++)
						holes[i - 1] = factory.CreateLinearRing(figures[i].ToArray());
					geometry = factory.CreatePolygon(factory.CreateLinearRing(figures[0].ToArray()), holes);
					break;
			}

			constructed = new SqlGeometry(geometry);
		}
	}
}
