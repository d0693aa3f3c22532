/*
 * Builds SqlGeometry points, lines, line strings and polygons from Point lists, all with SRID 0.
 * It also tests area, coverage and single-ring closure, and breaks multi-part geometries into
 * separate PolygonData pieces. Construction always runs from CreateGeometry through
 * CreateSqlGeometryBuilder and an AddDataToBuilder overload to ConstructedGeometry, and
 * three-or-more-point shapes are also passed through MakeValid. TryFlattenPolygons relies on
 * IsClosedSingleRing to decide whether a shape is kept whole or rebuilt from its closed parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using Failures;
using Microsoft.SqlServer.Types;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace GeometryCalculations
{
    internal static class SqlGeometryHelper
    {
        public static bool? IsAreaValid(SqlGeometry sqlGeometry)
        {
            // An invalid geometry is repaired with MakeValid before its area is measured. A null
            // geometry passes through and yields null rather than false, so callers can tell "no
            // shape" apart from "too small".
            sqlGeometry = sqlGeometry != null && !sqlGeometry.STIsValid().Value ? sqlGeometry.MakeValid() : sqlGeometry;
            return sqlGeometry == null ? (bool?)null : CoordinateComparer.IsAboveTolerance(sqlGeometry.STArea().Value);
        }

        public static bool IsMostlyCovered(SqlGeometry firstGeometry, SqlGeometry secondGeometry)
        {
            Guard.RequireNotNull(firstGeometry, nameof(firstGeometry), Component.Geometry, "{0A72C76E-D68B-4DBF-A1F3-B567317796E9}");
            Guard.RequireNotNull(secondGeometry, nameof(secondGeometry), Component.Geometry, "{C4781A8B-C695-4F59-B9FA-B4E3CE42E2CD}");

            // Containment is the quick exit. Otherwise coverage is judged by area alone.
            if (firstGeometry.STContains(secondGeometry))
            {
                return true;
            }

            var intersectionArea = firstGeometry.STIntersection(secondGeometry).STArea().Value;
            var polygonArea = secondGeometry.STArea().Value;

            // True when the part of the second geometry inside the first has the same area as the
            // whole second geometry within the comparer's tolerance. For example, an overlap of
            // 100 on a second shape of area 100 counts as covered.
            return CoordinateComparer.AreDoublesEqual(intersectionArea, polygonArea);
        }

        public static SqlGeometry CreateGeometry(IList<Point> pointList, bool isClosedShape)
        {
            Guard.RequireNotNull(pointList, nameof(pointList), Component.Geometry, "{25FC2289-50C3-4792-B3E7-4F005DB6CB0C}");

            if (pointList.Count == 0)
            {
                throw new ValueOutOfRangeException(nameof(pointList), "{64A5D969-9015-4824-8111-382CE512E24A}" /*Coordinates list is empty*/, Component.Geometry);
            }

            // The count picks the geometry kind: 1 point gives a Point, 2 give a LineString
            // segment, and 3 or more go to CreateSqlPolygon. Zero was already rejected above.
            switch (pointList.Count)
            {
                case 2:
                    return CreateGeometry(pointList[0], pointList[1]);
                case 1:
                    return CreateGeometry(pointList[0]);
                default:
                    return CreateSqlPolygon(pointList, isClosedShape);
            }
        }

        public static SqlGeometry CreateGeometry(Point point)
        {
            return CreateGeometry(point.X, point.Y);
        }

        public static SqlGeometry CreateGeometry(double x, double y)
        {
            var geometryBuilder = CreateSqlGeometryBuilder();
            AddDataToBuilder(geometryBuilder, x, y);
            return geometryBuilder.ConstructedGeometry;
        }

        public static SqlGeometry CreateGeometry(Point a, Point b)
        {
            return CreateGeometry(a.X, a.Y, b.X, b.Y);
        }

        public static SqlGeometry CreateGeometry(double xStart, double yStart, double xEnd, double yEnd)
        {
            // Exact equality without tolerance: only identical coordinates are rejected, so nearly
            // equal points still give a very short line.
            if (xStart == xEnd && yStart == yEnd)
            {
                throw new InvalidParameterException("coordinates",
                    StringExtensions.Localize(Strings.StringThePointsCannotBeEqual),
                    "{0322F9D6-BF53-4C27-AA88-0F23D3B7DCD3}", Component.Geometry, ErrorCode.Argument);
            }

            var sqlGeometryBuilder = CreateSqlGeometryBuilder();
            AddDataToBuilder(sqlGeometryBuilder, xStart, yStart, xEnd, yEnd);
            return sqlGeometryBuilder.ConstructedGeometry;
        }

        public static bool IsClosedSingleRing(SqlGeometry sqlGeometry)
        {
            Guard.RequireNotNull(sqlGeometry, nameof(sqlGeometry), Component.Geometry, "{BBFA3DC4-0D3B-424A-9D3F-971A936AF015}");

            // Only a geometry with exactly one part can qualify. SQL spatial part indices are
            // 1-based, so STGeometryN(1) is that part. A multi-part geometry, or an invalid, empty
            // or open single part, gives false.
            if (sqlGeometry.STNumGeometries().Value == 1)
            { 
                if (sqlGeometry.STGeometryN(1).STIsValid().Value
                    && !sqlGeometry.STGeometryN(1).STIsEmpty().Value)
                {
                    return sqlGeometry.STGeometryN(1).STIsClosed().Value;
                }
            }

            return false;
        }

        internal static bool TryFlattenPolygons(IEnumerable<PolygonData> polygons, out List<PolygonData> result)
        {
            Guard.RequireNotNull(polygons, nameof(polygons), Component.Geometry, "{4AA713E3-8CC4-40EE-8397-E55CD4A693BD}");

            result = new List<PolygonData>();

            foreach (var polygon in polygons)
            {
                if (!SqlGeometryHelper.TryFlattenPolygons(polygon, out var polygonList))
                {
                    // All-or-nothing: if any polygon cannot be flattened, pieces already gathered
                    // from earlier polygons are dropped and the caller gets an empty list with
                    // false.
                    result.Clear();
                    return false;
                }

                result.AddRange(polygonList);
            }

            return true;
        }

        internal static bool TryFlattenPolygons(PolygonData polygon, out List<PolygonData> result)
        {
            Guard.RequireNotNull(polygon, nameof(polygon), Component.Geometry, "{9B0B64D5-9A44-483D-A496-5C0503CA3CC7}");

            result = new List<PolygonData>();
            var geometry = polygon.SqlGeometry;

            if (SqlGeometryHelper.IsClosedSingleRing(geometry))
            {
                // A single closed ring is returned as the same PolygonData object, not rebuilt.
                result.Add(polygon);
            }
            else
            {
                var numGeometriesCount = geometry.STNumGeometries().Value;
                // A geometry that is not a valid closed single ring and has at most one part
                // (including zero) cannot be split into parts, so flattening fails.
                if (numGeometriesCount <= 1)
                {
                    result.Clear();
                    return false;
                }

                // Parts are numbered from 1 to STNumGeometries inclusive.
                for (var i = 1; i <= numGeometriesCount; i++)
                {
                    var sqlGeometry = geometry.STGeometryN(i);
                    // Open parts are skipped silently. The result can hold fewer entries than
                    // there are parts, even none, while the method still returns true.
                    if (!sqlGeometry.STIsClosed().Value)
                    {
                        continue;
                    }

                    var list = new List<Point>();
                    var numPointsCount = sqlGeometry.STNumPoints().Value;
                    // STPointN is also 1-based. The vertices of each closed part are copied in
                    // order as X/Y pairs and converted to 3D points for a new PolygonData.
                    for (var j = 1; j <= numPointsCount; j++)
                    {
                        var sqlPoint = sqlGeometry.STPointN(j);
                        list.Add(new Point(sqlPoint.STX.Value, sqlPoint.STY.Value));
                    }

                    result.Add(new PolygonData(PointsConverter.ToPoints3D(list)));
                }
            }

            return true;
        }

        private static SqlGeometry CreateSqlPolygon(IList<Point> pointList, bool isClosedShape)
        {
            // This repeats the builder's own three-point check because this method can be reached
            // only with lists that CreateGeometry has already dispatched by count.
            if (pointList.Count < 3)
            {
                throw new ValueOutOfRangeException(nameof(pointList),
                    "{FA739E9D-98C3-4A76-B5B2-16297542EDF9}" /*Not enough coordinates! Minimum number of coordinates is 3. */, Component.Geometry);
            }

            var sqlGeometryBuilder = CreateSqlGeometryBuilder();
            AddDataToBuilder(sqlGeometryBuilder, pointList, isClosedShape);
            // MakeValid runs for both closed and open shapes and may return a different geometry
            // type from the one built, for example when the input ring crosses itself.
            return sqlGeometryBuilder.ConstructedGeometry.MakeValid();
        }

        private static void AddDataToBuilder(SqlGeometryBuilder builder, double x, double y)
        {
            // A point is a single figure with a start position and no lines.
            builder.BeginGeometry(OpenGisGeometryType.Point);
            builder.BeginFigure(x, y);
            builder.EndFigure();
            builder.EndGeometry();
        }

        private static void AddDataToBuilder(SqlGeometryBuilder builder, double xStart, double yStart, double xEnd, double yEnd)
        {
            // A two-vertex line: the figure starts at the first point and one AddLine reaches the
            // end point.
            builder.BeginGeometry(OpenGisGeometryType.LineString);
            builder.BeginFigure(xStart, yStart);
            builder.AddLine(xEnd, yEnd);
            builder.EndFigure();
            builder.EndGeometry();

        }

        private static void AddDataToBuilder(SqlGeometryBuilder builder, IList<Point> pointList, bool isClosedShape)
        {
            if (pointList.Count < 3)
            {
                throw new ValueOutOfRangeException(nameof(pointList),
                    "{2B66D1F3-4C27-4A42-96B7-51EE23F5F8BD}" /*Not enough coordinates! Minimum number of coordinates is 3. */, Component.Geometry);
            }

            // A closed shape is built as a Polygon and an open one as a LineString, over the same
            // sequence of vertices.
            var openGis = isClosedShape ? OpenGisGeometryType.Polygon : OpenGisGeometryType.LineString;
            builder.BeginGeometry(openGis);

            // The first point opens the figure with BeginFigure, and each later point extends it
            // with AddLine in list order.
            for (var i = 0; i < pointList.Count; i++)
            {
                var point = pointList[i];
                if (i == 0)
                {
                    builder.BeginFigure(point.X, point.Y);
                }
                else
                {
                    builder.AddLine(point.X, point.Y);
                }
            }

            // A polygon ring must end where it began. If the caller's last point differs from the
            // first (by Point's != operator), a closing line back to the start is added, so a
            // four-corner square becomes five vertices. A list that already repeats its first
            // point is left as is.
            if (isClosedShape && pointList.First() != pointList.Last())
            {
                builder.AddLine(pointList[0].X, pointList[0].Y);
            }

            builder.EndFigure();
            builder.EndGeometry();
        }

        private static SqlGeometryBuilder CreateSqlGeometryBuilder()
        {
            var builder = new SqlGeometryBuilder();
            // SRID 0 is set on every builder before BeginGeometry, as SqlGeometryBuilder requires.
            // All geometries made here therefore share one SRID and can be combined with each
            // other.
            builder.SetSrid(0);
            return builder;
        }
    }
}
