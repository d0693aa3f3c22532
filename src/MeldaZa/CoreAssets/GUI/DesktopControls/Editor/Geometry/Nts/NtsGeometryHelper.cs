using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Overlay.Snap;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Precision;
using Runtime.Utilities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using GisGeometry = NetTopologySuite.Geometries.Geometry;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    /// <summary>
    /// Plate geometry on NetTopologySuite: cutting a plate by the polygons over it, unions,
    /// circles, snapping and rounding.
    /// </summary>
    public sealed class NtsGeometryHelper
    {
        /// <summary>
        /// Coordinates keep four decimal places (0.0001).
        /// </summary>
        public const int DecimalDigits = 4;

        public static readonly double MinArea = 0.03;

        public static readonly double CoordinateSnap = 0.0015;

        public static PrecisionModel PrecisionModel { get; } = new PrecisionModel(Math.Pow(10, DecimalDigits));

        private readonly bool overrideCirclesSegments;
        private readonly int overridenCircleSegments;
        private List<int> availableCircleSegments = new List<int>();

        public NtsGeometryHelper()
        {
        }

        public NtsGeometryHelper(bool overrideCirclesSegments, int overridenCircleSegments)
        {
            this.overrideCirclesSegments = overrideCirclesSegments;
            this.overridenCircleSegments = overridenCircleSegments;
        }

        /// <summary>
        /// The segment counts a circle outline may have; with the override set, only the overriden
        /// count is used.
        /// </summary>
        public IReadOnlyList<int> AvailableCircleSegments =>
            overrideCirclesSegments ? new List<int> { overridenCircleSegments } : availableCircleSegments;

        public void Configure(IEnumerable<int> circleSegments)
        {
            availableCircleSegments = circleSegments?.ToList() ?? new List<int>();
        }

        public static GeometryFactory CreateFactory() => CreateFactory(PrecisionModel);

        public static GeometryFactory CreateFactory(PrecisionModel precisionModel) => new GeometryFactory(precisionModel);

        /// <summary>
        /// The main polygon less every other polygon. The result keeps the pieces with area; an
        /// empty result has no shapes.
        /// </summary>
        public NetTopologyResult Cut(PolygonData mainPolygon, IList<PolygonData> polygons, CancellationChecker cancellationToken)
        {
            if (mainPolygon == null)
                throw new ArgumentNullException(nameof(mainPolygon));

            GisGeometry geometry = ToPolygon(mainPolygon);
            if (!geometry.IsValid)
                geometry = GeometryFixer.Fix(geometry);
            if (polygons != null && polygons.Count > 0)
            {
                var cutters = polygons.Select(p => (GisGeometry)ToPolygon(p)).ToList();
                geometry = Cut(cancellationToken, cutters, geometry);
            }

            geometry = RemoveSmallParts(geometry);
            var result = new NetTopologyResult { Geometry = geometry };
            result.Shapes.AddRange(NtsGeometryConverter.Convert(geometry));
            return result;
        }

        /// <summary>
        /// The geometry less the union of the cutters.
        /// </summary>
        public static GisGeometry Cut(CancellationChecker cancellationToken, IEnumerable<GisGeometry> cutters, GisGeometry geometry)
        {
            if (geometry == null)
                throw new ArgumentNullException(nameof(geometry));
            var cutter = Union(cutters.Select(c => c.IsValid ? c : GeometryFixer.Fix(c)));
            cancellationToken?.ThrowIfCancellationRequested();
            if (cutter == null || cutter.IsEmpty)
                return geometry;
            try
            {
                return geometry.Difference(cutter);
            }
            catch (Exception)
            {
                ReduceAndSnap(ref geometry, ref cutter);
                return geometry.Difference(cutter);
            }
        }

        /// <summary>
        /// The union of the geometries, or null when there are none.
        /// </summary>
        public static GisGeometry Union(IEnumerable<GisGeometry> geometries)
        {
            var list = geometries?.Where(g => g != null).ToList() ?? new List<GisGeometry>();
            if (list.Count == 0)
                return null;
            return new UnaryUnionOp(list).Union();
        }

        public static bool HasHoles(GisGeometry geometry)
        {
            if (geometry == null)
                return false;
            return PolygonExtracter.GetPolygons(geometry).OfType<Polygon>().Any(p => p.NumInteriorRings > 0);
        }

        /// <summary>
        /// Rounds both geometries to the shared precision and snaps each to the other within
        /// CoordinateSnap, so overlay operations on them do not fail on nearly equal vertices.
        /// </summary>
        public static void ReduceAndSnap(ref GisGeometry geometry1, ref GisGeometry geometry2)
        {
            geometry1 = GeometryPrecisionReducer.Reduce(geometry1, PrecisionModel);
            geometry2 = GeometryPrecisionReducer.Reduce(geometry2, PrecisionModel);
            var snapped = GeometrySnapper.Snap(geometry1, geometry2, CoordinateSnap);
            geometry1 = snapped[0];
            geometry2 = snapped[1];
        }

        /// <summary>
        /// The points of a circle outline with the given number of segments, starting at angle 0
        /// and going counter-clockwise.
        /// </summary>
        public static List<Point3D> ConstructAnalyticalCircularShape(Point center, double radius, int numberOfSegments)
        {
            if (numberOfSegments < 3)
                throw new ArgumentOutOfRangeException(nameof(numberOfSegments));
            var points = new List<Point3D>(numberOfSegments + 1);
            for (int i = 0; i < numberOfSegments; i++)
            {
                double angle = 2 * Math.PI * i / numberOfSegments;
                points.Add(new Point3D(RoundCoordinate(center.X + radius * Math.Cos(angle)), RoundCoordinate(center.Y + radius * Math.Sin(angle)), 0));
            }

            points.Add(points[0]);
            return points;
        }

        /// <summary>
        /// The centroid of the shapes with the ignored shapes taken out.
        /// </summary>
        public static devDept.Geometry.Point3D CalculateCentroid(IList<GisGeometry> shapes, IList<GisGeometry> ignoredShapes)
        {
            var geometry = Union(shapes);
            if (geometry == null || geometry.IsEmpty)
                return null;
            var ignored = Union(ignoredShapes);
            if (ignored != null && !ignored.IsEmpty)
                geometry = geometry.Difference(ignored);
            if (geometry.IsEmpty)
                return null;
            var centroid = geometry.Centroid;
            return new devDept.Geometry.Point3D(centroid.X, centroid.Y, 0);
        }

        public bool IsCircle(PolygonData polygon) => IsCircle(ToPolygon(polygon), 0.003);

        /// <summary>
        /// True when the outline has at least eight vertices, all at the same distance from the
        /// centroid within the relative tolerance, and no holes.
        /// </summary>
        public static bool IsCircle(Polygon polygon, double tolerance)
        {
            if (polygon == null || polygon.IsEmpty || polygon.NumInteriorRings > 0)
                return false;
            var coordinates = polygon.ExteriorRing.Coordinates;
            if (coordinates.Length < 9)
                return false;
            var center = polygon.Centroid.Coordinate;
            var distances = coordinates.Take(coordinates.Length - 1).Select(c => c.Distance(center)).ToList();
            double mean = distances.Average();
            if (mean <= 0)
                return false;
            return distances.All(d => Math.Abs(d - mean) <= tolerance * mean);
        }

        public static double RoundCoordinate(double value) => Math.Round(value, DecimalDigits);

        public static Point RoundCoordinate(Point point) => new Point(RoundCoordinate(point.X), RoundCoordinate(point.Y));

        /// <summary>
        /// The point mirrored across the line through linePoint1 and linePoint2. Null when the two
        /// line points are too close together, relative to the model size, to give a direction.
        /// </summary>
        public static devDept.Geometry.Point3D MirrorPointByLine(devDept.Geometry.Point3D point, devDept.Geometry.Point3D linePoint1,
            devDept.Geometry.Point3D linePoint2, double averageDimension)
        {
            if (point == null || linePoint1 == null || linePoint2 == null)
                return null;
            double dx = linePoint2.X - linePoint1.X;
            double dy = linePoint2.Y - linePoint1.Y;
            double length2 = dx * dx + dy * dy;
            double minLength = Math.Max(averageDimension, 1) * 1e-6;
            if (length2 <= minLength * minLength)
                return null;
            double t = ((point.X - linePoint1.X) * dx + (point.Y - linePoint1.Y) * dy) / length2;
            double footX = linePoint1.X + t * dx;
            double footY = linePoint1.Y + t * dy;
            return new devDept.Geometry.Point3D(RoundCoordinate(2 * footX - point.X), RoundCoordinate(2 * footY - point.Y), point.Z);
        }

        /// <summary>
        /// Drops vertices that a move put on top of their neighbour (within CoordinateSnap), the
        /// closing point included.
        /// </summary>
        public static IList<devDept.Geometry.Point3D> CleanupAfterOffset(IList<devDept.Geometry.Point3D> points)
        {
            var result = new List<devDept.Geometry.Point3D>(points.Count);
            foreach (var point in points)
            {
                if (result.Count > 0 && IsSamePoint(result[result.Count - 1], point))
                    continue;
                result.Add(point);
            }

            while (result.Count > 1 && IsSamePoint(result[0], result[result.Count - 1]))
                result.RemoveAt(result.Count - 1);
            return result;
        }

        /// <summary>
        /// Splits the shape by the line through the two points; each piece becomes a shape. A line
        /// that does not cut the shape gives the shape back as the single piece.
        /// </summary>
        public NetTopologyResult Split(ShapeData shape, Point start, Point end)
        {
            if (shape == null)
                throw new ArgumentNullException(nameof(shape));
            var polygon = shape.ToGeometry();
            var line = new LineString(new[] { new Coordinate(start.X, start.Y), new Coordinate(end.X, end.Y) });
            var polygonizer = new Polygonizer();
            polygonizer.Add(polygon.Boundary.Union(line));
            var pieces = polygonizer.GetPolygons().OfType<Polygon>()
                .Where(p => polygon.Contains(p.InteriorPoint))
                .Select(p => (GisGeometry)p).ToList();
            var geometry = pieces.Count == 0 ? polygon : polygon.Factory.BuildGeometry(pieces);
            var result = new NetTopologyResult { Geometry = geometry };
            result.Shapes.AddRange(NtsGeometryConverter.Convert(geometry));
            return result;
        }

        private static bool IsSamePoint(devDept.Geometry.Point3D a, devDept.Geometry.Point3D b) =>
            Math.Abs(a.X - b.X) <= CoordinateSnap && Math.Abs(a.Y - b.Y) <= CoordinateSnap;

        private static Polygon ToPolygon(PolygonData polygon) =>
            new Polygon(new LinearRing(polygon.Points2D.Select(p => new Coordinate(p.X, p.Y)).ToArray()));

        private static GisGeometry RemoveSmallParts(GisGeometry geometry)
        {
            if (geometry == null || geometry.IsEmpty || geometry is Polygon)
                return geometry;
            var parts = PolygonExtracter.GetPolygons(geometry).OfType<Polygon>().Where(p => p.Area > 1e-9).Cast<GisGeometry>().ToList();
            if (parts.Count == 0)
                return Polygon.Empty;
            return parts.Count == 1 ? parts[0] : geometry.Factory.BuildGeometry(parts);
        }
    }
}
