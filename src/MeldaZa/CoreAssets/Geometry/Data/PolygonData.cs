using System;
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using Microsoft.SqlServer.Types;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using PolygonType = MeldaZa.CoreAssets.Infrastructure.PolygonType;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// One polygon of a shape (solid outline or opening). The ring is kept closed: the last point
    /// repeats the first, and an open list is closed on construction.
    /// </summary>
    public sealed class PolygonData
    {
        private List<Point3D> points3D;
        private List<Point> points2D;
        private BoundingBoxData boundingBoxData;
        private SqlGeometry sqlGeometry;
        private List<SegmentData> segments;

        public PolygonData(IEnumerable<Point3D> points) : this(points, PolygonType.Undefined)
        {
        }

        public PolygonData(IEnumerable<Point3D> points, PolygonType polygonType) : this(points, polygonType, false)
        {
        }

        public PolygonData(IEnumerable<Point3D> points, bool isOpening) : this(points, PolygonType.Undefined, isOpening)
        {
        }

        public PolygonData(IEnumerable<Point3D> points, PolygonType polygonType, bool isOpening)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            SetPoints3D(points);
            PolygonType = polygonType;
            IsOpening = isOpening;
        }

        public PolygonType PolygonType { get; set; }

        public bool IsOpening { get; set; }

        public IList<Point3D> Points3D => points3D;

        public int Points3DCount => points3D.Count;

        public IList<Point> Points2D => points2D;

        public int Points2DCount => points2D.Count;

        /// <summary>
        /// Set by the shape's relationship resolver: the polygon directly around this one.
        /// </summary>
        public PolygonData ParentPolygon { get; set; }

        public List<PolygonData> ChildPolygons { get; } = new List<PolygonData>();

        public List<PolygonData> PossibleParentPolygons { get; } = new List<PolygonData>();

        /// <summary>
        /// The polygon as a SQL Server geometry (SRID 0), built on first use.
        /// </summary>
        public SqlGeometry SqlGeometry => sqlGeometry ??= BuildSqlGeometry();

        /// <summary>
        /// The edges of the closed ring, in point order.
        /// </summary>
        public List<SegmentData> Segments => segments ??= Enumerable.Range(1, Math.Max(0, points2D.Count - 1))
            .Select(i => new SegmentData(points2D[i - 1], points2D[i])).ToList();

        /// <summary>
        /// The points on the integer grid Clipper works on.
        /// </summary>
        public List<IntPoint> IntPoints => PointsConverter.FromClipperPoints(points3D);

        /// <summary>
        /// True when every turn of the outline goes the same way.
        /// </summary>
        public bool IsConvex => GeometryHelper.IsConvexPolygon(points2D);

        public BoundingBoxData BoundingBoxData => boundingBoxData ??= new BoundingBoxData(points2D);

        /// <summary>
        /// Whether the point lies inside the ring or on its edge.
        /// </summary>
        public bool IsPointInsideShape(Point point)
        {
            if (points2D.Count < 4)
                return false;
            var ring = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(
                points2D.Select(p => new NetTopologySuite.Geometries.Coordinate(p.X, p.Y)).ToArray()));
            return ring.Covers(new NetTopologySuite.Geometries.Point(point.X, point.Y));
        }

        /// <summary>
        /// A copy moved by the offset, of the same type and opening flag.
        /// </summary>
        public PolygonData OffsetPolygon(Point offset) =>
            new PolygonData(points3D.Select(p => new Point3D(p.X + offset.X, p.Y + offset.Y, p.Z)), PolygonType, IsOpening);

        public void SetPoints(IEnumerable<Point> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            SetPoints3D(points.Select(p => new Point3D(p.X, p.Y, 0)));
        }

        private SqlGeometry BuildSqlGeometry()
        {
            var builder = new SqlGeometryBuilder();
            builder.SetSrid(0);
            builder.BeginGeometry(OpenGisGeometryType.Polygon);
            builder.BeginFigure(points2D[0].X, points2D[0].Y);
            for (int i = 1; i < points2D.Count; i++)
                builder.AddLine(points2D[i].X, points2D[i].Y);
            builder.EndFigure();
            builder.EndGeometry();
            return builder.ConstructedGeometry;
        }

        private void SetPoints3D(IEnumerable<Point3D> points)
        {
            points3D = points.ToList();
            if (points3D.Count > 0 && !Point3D.AreEqual(points3D[0], points3D[points3D.Count - 1]))
                points3D.Add(points3D[0]);
            points2D = points3D.Select(p => new Point(p.X, p.Y)).ToList();
            boundingBoxData = null;
            sqlGeometry = null;
            segments = null;
        }
    }
}
