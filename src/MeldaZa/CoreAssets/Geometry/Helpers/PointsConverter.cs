/*
 * Compares, rounds and converts 2D and 3D points, and maps them to and from the integer grid of
 * ClipperLib's IntPoint. Precision, Scale and InverseScale are set once by the static constructor
 * from the coordinate comparer's decimal digits. Both the default nearness tolerance and the
 * Clipper grid step come from them, so they always match. The set-like helpers for two point
 * sequences all rest on ArePointsNear, which tests each axis separately. The RemoveDuplicates and
 * RemoveClosingPoint methods change the list they are given, while the other helpers build new
 * points or lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ClipperLib;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    public static class PointsConverter
    {
        /// <summary>
        /// The point with its X replaced.
        /// </summary>
        public static Point SetX(this Point point, double x) => new Point(x, point.Y);

        #region Constructors

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Because it is cleaner.")]
        static PointsConverter()
        {
            // The three fields are set in dependency order: Scale needs Precision, and
            // InverseScale needs Scale. If Precision were 3, Scale is 1000 and InverseScale is
            // 0.001, so one Clipper grid step and the default tolerance of IsNear have the same
            // length.
            Precision = GeometryCalculations.CoordinateComparer.DecimalDigits;
            Scale = Math.Pow(10.0, Precision);
            InverseScale = 1 / Scale;
        }

        #endregion // Constructors

        #region Methods

        public static readonly double Scale;

        public static readonly double InverseScale;

        /// <summary>
        /// Round passes this value to Math.Round, which only accepts 0 to 15 digits and throws
        /// ArgumentOutOfRangeException for more.
        /// </summary>
        public static readonly int Precision;

        public static List<Point> CommonPoints(IEnumerable<Point> points1, IEnumerable<Point> points2)
        {
            CoreUtilities.Guard.RequireNotNull(points1, "points1", Component.Geometry, "{57241A02-ED68-4B06-B52F-5AAC4F9DC591}");
            CoreUtilities.Guard.RequireNotNull(points2, "points2", Component.Geometry, "{95B5E9AB-B600-43B6-8AAD-82D0181774CE}");

            // Keeps the order of points1 and any repeats in it. points2 is enumerated again for
            // each point of points1, so a lazy sequence there is re-evaluated, and the cost grows
            // with the product of the two counts.
            return points1.Where(p => points2.Any(p2 => ArePointsNear(p, p2))).ToList();
        }

        public static IEnumerable<Point> ExcludePoints(this IEnumerable<Point> points1, IEnumerable<Point> points2)
        {
            CoreUtilities.Guard.RequireNotNull(points1, "points1", Component.Geometry, "{8892A0E3-5DC2-413A-A5AD-2EE1708974DF}");
            CoreUtilities.Guard.RequireNotNull(points2, "points2", Component.Geometry, "{F813D3FD-9A47-4AAA-B2BA-7A8B0E6486A8}");

            // The guards run at the call, but the filter is deferred. Both sequences are read only
            // when the result is enumerated, so changes made to them before that are seen.
            return points1.Where(p => !points2.Any(p2 => ArePointsNear(p, p2)));
        }

        public static bool ShareAnyPoint(IEnumerable<Point> points1, IEnumerable<Point> points2)
        {
            CoreUtilities.Guard.RequireNotNull(points1, "points1", Component.Geometry, "{5F022D00-0A0C-40A3-A331-C7454FDCA959}");
            CoreUtilities.Guard.RequireNotNull(points2, "points2", Component.Geometry, "{532C983A-4352-4672-A093-612119143AF6}");

            // Stops at the first near pair, and gives false when either sequence is empty.
            return points1.Any(p => points2.Any(p2 => ArePointsNear(p, p2)));
        }

        public static List<Point> UniqueCommonPoints(IEnumerable<Point> points1, IEnumerable<Point> points2)
        {
            CoreUtilities.Guard.RequireNotNull(points1, "points1", Component.Geometry, "{43135AD6-31C0-4F52-BDD9-025FD7EB7CA3}");
            CoreUtilities.Guard.RequireNotNull(points2, "points2", Component.Geometry, "{160FAD90-DF0A-4065-A8B0-0FBBE21E074D}");

            // Distinct uses Point's own equality, not ArePointsNear. Two near but unequal points
            // of points1 both stay, and only exact repeats collapse, keeping the first.
            return points1.Where(p => points2.Any(p2 => ArePointsNear(p, p2))).Distinct().ToList();
        }

        public static bool IsNear(double a, double b)
        {
            // The test is strict and per axis: with InverseScale 0.001, 1.0 and 1.0004 are near,
            // while a difference of exactly the tolerance is not. NaN on either side gives false.
            return (Math.Abs(a - b) < InverseScale);
        }

        public static bool IsNear(double a, double b, double tolerance)
        {
            // A tolerance of zero or less makes nothing near, not even two equal values.
            return (Math.Abs(a - b) < tolerance);
        }

        public static bool ArePointsNear(Point a, Point b, double tolerance)
        {
            // Each axis is checked on its own, so the accepted region is a square of side twice
            // the tolerance, not a circle. With tolerance 1, (0,0) and (0.9,0.9) are near though
            // they lie about 1.27 apart.
            return (IsNear(a.X, b.X, tolerance) && IsNear(a.Y, b.Y, tolerance));
        }

        public static bool ArePointsNear(Point a, Point b)
        {
            return (IsNear(a.X, b.X) && IsNear(a.Y, b.Y));
        }

        public static bool Are3DPointsEqual(Point3D a, Point3D b)
        {
            return (Point3D.AreEqual(a, b));
        }

        /// <summary>
        /// Same strict per-axis test as the 2D form, with Z added.
        /// </summary>
        public static bool ArePointsNear(Point3D a, Point3D b)
        {
            return (IsNear(a.X, b.X) && IsNear(a.Y, b.Y) && IsNear(a.Z, b.Z));
        }

        public static bool ArePointsNear(Point3D a, Point3D b, double tolerance)
        {
            return (IsNear(a.X, b.X, tolerance) && IsNear(a.Y, b.Y, tolerance) && IsNear(a.Z, b.Z, tolerance));
        }

        /// <summary>
        /// Math.Round uses its default midpoint rule here, which sends an exact half to the even
        /// digit: with Precision 0, 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static double Round(double a)
        {
            return Math.Round(a, Precision);
        }

        public static Point3D Round(Point3D a)
        {
            return new Point3D(Round(a.X), Round(a.Y), Round(a.Z));
        }

        public static Point Round(Point a)
        {
            return new Point(Round(a.X), Round(a.Y));
        }

        /// <summary>
        /// Uses the caller's decimals instead of Precision, with the same midpoint rule and digit
        /// limit as Round(double).
        /// </summary>
        public static Point Round(Point a, int decimals)
        {
            return new Point(Math.Round(a.X, decimals), Math.Round(a.Y, decimals));
        }

        /// <summary>
        /// Z of point3D is ignored; only X and Y are compared, with the default tolerance.
        /// </summary>
        public static bool ArePointsNear(Point point2D, Point3D point3D)
        {
            return IsNear(point2D.X, point3D.X) && IsNear(point2D.Y, point3D.Y);
        }

        /// <summary>
        /// Drops Z from each point and keeps the input order.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXZ", Justification = "Reviewed. OK.")]
        public static List<Point> ToPoints(IReadOnlyCollection<Point3D> points3D)
        {
            CoreUtilities.Guard.RequireNotNull(points3D, "points3D", Component.Geometry, "{8CAB657D-0B81-44E9-8E75-A08B9BD32A68}");

            var points2D = new List<Point>(points3D.Count + 1);

            foreach (var point3D in points3D)
                points2D.Add(new Point(point3D.X, point3D.Y));

            return points2D;
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXZ", Justification = "Reviewed. OK.")]
        public static List<Point> ToPoints(IList<Point3D> points3D)
        {
            CoreUtilities.Guard.RequireNotNull(points3D, "points3D", Component.Geometry, "{8CAB657D-0B81-44E9-8E75-A08B9BD32A68}");

            var points2D = new List<Point>(points3D.Count + 1);

            foreach (var point3D in points3D)
                points2D.Add(new Point(point3D.X, point3D.Y));

            return points2D;
        }

        /// <summary>
        /// List&lt;Point3D&gt; implements both IList&lt;Point3D&gt; and
        /// IReadOnlyCollection&lt;Point3D&gt;, so without this exact-type overload a List argument
        /// would be ambiguous between the two above.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXZ", Justification = "Reviewed. OK.")]
        public static List<Point> ToPoints(List<Point3D> points3D)
        {
            CoreUtilities.Guard.RequireNotNull(points3D, "points3D", Component.Geometry, "{8CAB657D-0B81-44E9-8E75-A08B9BD32A68}");

            var points2D = new List<Point>(points3D.Count + 1);

            foreach (var point3D in points3D)
                points2D.Add(new Point(point3D.X, point3D.Y));

            return points2D;
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXZ", Justification = "Reviewed. OK.")]
        public static Point ToPoint2D(Point3D point3D)
        {
            return new Point(point3D.X, point3D.Y);
        }

        /// <summary>
        /// Z is set to 0, the same as in ToPoints3D(points2D) for a sequence.
        /// </summary>
        public static Point3D ToPoint3D(Point point)
        {
            return new Point3D(point.X, point.Y, 0);
        }

        public static Point3D ToPoint3D(Point point, double z)
        {
            return new Point3D(point.X, point.Y, z);
        }

        /// <summary>
        /// Has no guard, unlike the overload below, so a null sequence reaches Select, which throws
        /// ArgumentNullException.
        /// </summary>
        public static List<Point3D> ToPoints3D(IEnumerable<Point> points, double z)
        {
            return points.Select(p => ToPoint3D(p, z)).ToList();
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXZ", Justification = "Reviewed. OK.")]
        public static List<Point3D> ToPoints3D(IEnumerable<Point> points2D)
        {
            CoreUtilities.Guard.RequireNotNull(points2D, "points2D", Component.Geometry, "{0B2E3995-0E67-4A97-ADC4-EC79366E41FA}");

            var points3D = new List<Point3D>();

            foreach (var point2D in points2D)
                points3D.Add(new Point3D(point2D.X, point2D.Y, 0));

            return points3D;
        }

        /// <summary>
        /// Coordinates are rounded onto the grid by ScaleToLong, so points closer than one grid
        /// step may become equal.
        /// </summary>
        internal static List<IntPoint> FromClipperPoints(IReadOnlyCollection<Point> points)
        {
            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{95B92B1D-B986-4353-BE55-ED0C14D159AD}");

            var intPoints = new List<IntPoint>(points.Count);

            // Each coordinate goes through ScaleToLong, so it must still fit in a long after
            // scaling.
            foreach (var point in points)
                intPoints.Add(new IntPoint(ScaleToLong(point.X), ScaleToLong(point.Y)));

            return intPoints;
        }

        /// <summary>
        /// The overload chosen for an IntPoint sequence depends on the argument's static type. A
        /// List or other IReadOnlyCollection&lt;IntPoint&gt; lands here and yields Point, while a
        /// plain IEnumerable&lt;IntPoint&gt; lands in the last overload and yields Point3D with Z
        /// 0.
        /// </summary>
        internal static List<Point> FromClipperPoints(IReadOnlyCollection<IntPoint> points)
        {
            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{763D694A-4117-48FB-A675-88C39A213EEA}");

            var intPoints = new List<Point>(points.Count);

            foreach (var point in points)
                intPoints.Add(new Point(ScaleToDouble(point.X), ScaleToDouble(point.Y)));

            return intPoints;
        }

        /// <summary>
        /// Drops Z. Unlike the first overload, the list grows as it goes because the input count is
        /// not known.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Temporary.")]
        internal static List<IntPoint> FromClipperPoints(IEnumerable<Point3D> points3D)
        {
            CoreUtilities.Guard.RequireNotNull(points3D, "points3D", Component.Geometry, "{9C0A1E77-3EA7-499C-9110-E7A4D9539CCA}");

            var intPoints = new List<IntPoint>();

            foreach (var point3D in points3D)
                intPoints.Add(new IntPoint(ScaleToLong(point3D.X), ScaleToLong(point3D.Y)));

            return intPoints;
        }

        /// <summary>
        /// A round trip through ScaleToLong gives back each coordinate rounded to the grid. With
        /// Scale 1000, 1.2349 goes to 1235 and back to 1.235, and Z comes back as 0.
        /// </summary>
        internal static List<Point3D> FromClipperPoints(IEnumerable<IntPoint> intPoints)
        {
            CoreUtilities.Guard.RequireNotNull(intPoints, "intPoints", Component.Geometry, "{CEFBC1FA-CF5D-427C-9D29-6FD638382647}");

            var points3D = new List<Point3D>();

            foreach (var point in intPoints)
                points3D.Add(new Point3D(ScaleToDouble(point.X), ScaleToDouble(point.Y), 0));

            return points3D;
        }

        /// <summary>
        /// An exact half after scaling goes to the even long under Math.Round's default, so 2.5
        /// becomes 2. A scaled value outside the long range is not rejected, and the unchecked cast
        /// then yields an unspecified number.
        /// </summary>
        public static long ScaleToLong(double a)
        {
            // The value is rounded to the nearest grid step before the cast. With Scale 1000,
            // 1.2349 becomes 1235 and -1.2349 becomes -1235.
            return (long)Math.Round(a * Scale);
        }

        public static double ScaleToDouble(long a)
        {
            // This is the inverse of ScaleToLong, but any fraction that rounding dropped is not
            // restored. With Scale 1000, 1234 becomes 1.234.
            return a / Scale;
        }

        /// <summary>
        /// Removes the last point if it is equal to the first.
        /// </summary>
        /// <param name="points">Points.</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<Point> RemoveClosingPoint(List<Point> points)
        {
            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{9EAD6E1D-105A-4040-B4B0-12A034C0E610}");

            // Uses Point's == operator, so only an exact copy of the first point counts and a near
            // one stays. The list is changed in place and returned as the same instance. Only one
            // trailing copy is removed: [A, B, A, A] becomes [A, B, A].
            if (points.Count > 1 && points.First() == points.Last())
                points.RemoveAt(points.Count - 1);

            return points;
        }

        /// <summary>
        /// Returns a new instance of the specified point with its Z value offset by the specified amount.
        /// </summary>
        /// <param name="basePoint">The base point.</param>
        /// <param name="zPlane">The z offset.</param>
        public static Point3D OffsetZ(Point3D basePoint, double zPlane)
        {
            // With basePoint (1, 2, 3) and zPlane 5 the result has Z 8, while WithZ with 5 would
            // give Z 5.
            return new Point3D(basePoint.X, basePoint.Y, basePoint.Z + zPlane);
        }

        public static List<Point3D> OffsetZ(IEnumerable<Point3D> points, double zPlane)
        {
            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{4BE3437F-77F8-4BF3-AD5C-0EC39B19E0EF}");
            // Builds a new list; the input sequence is only read.
            return points.Select(point => OffsetZ(point, zPlane)).ToList();
        }

        public static Point3D WithZ(Point3D basePoint, double z)
        {
            return new Point3D(basePoint.X, basePoint.Y, z);
        }

        public static List<Point3D> WithZ(IEnumerable<Point3D> points, double z)
        {
            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{02BE4588-125D-4168-A087-2AC7C179BD10}");
            return points.Select(point => WithZ(point, z)).ToList();
        }

        /// <summary>
        /// The default tolerance of 1e-5 is fixed and does not depend on InverseScale. The list
        /// must allow removal: an array passed as IList throws NotSupportedException once a removal
        /// is needed.
        /// </summary>
        public static void RemoveDuplicates(IList<Point> points, double tolerance = 1e-5)
        {
            //! This method does work on provided points directly.

            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{FABC4418-CB9C-4BAD-9F48-1C9440714BAF}");

            // Walks from the end so that RemoveAt only shifts points already visited. Each point
            // is compared with its current predecessor, and the later point of a near pair is
            // removed, so [A, A', B] with A' near A becomes [A, B]. Only neighbours are compared:
            // a near pair apart in the list, or a last point equal to the first, stays.
            for (var i = points.Count - 1; i > 0; i--)
            {
                var point = points[i];

                if (ArePointsNear(points[i - 1], point, tolerance))
                    points.RemoveAt(i);
            }
        }

        public static void RemoveDuplicates(this IList<Point3D> points, double tolerance = 1e-5)
        {
            //! This method does work on provided points directly.

            CoreUtilities.Guard.RequireNotNull(points, "points", Component.Geometry, "{FABC4418-CB9C-4BAD-9F48-1C9440714BAF}");

            bool flag = true;

            // Passes repeat until one removes nothing, because a removal brings together points
            // that were never compared. Taking X values 0, 0.6, -0.6 with tolerance 1: the first
            // pass keeps -0.6, which is 1.2 from 0.6, and removes 0.6, leaving 0 beside -0.6. The
            // second pass removes -0.6, and the third finds nothing and ends.
            while (flag)
            {
                flag = false;
                for (var i = points.Count - 1; i > 0; i--)
                {
                    var point = points[i];

                    if (ArePointsNear(points[i - 1], point, tolerance))
                    {
                        points.RemoveAt(i);
                        flag = true;
                    }
                }
            }
        }

        internal static string ToText(this IList<IntPoint> points)
        {
            // Writes the scaled long coordinates rather than doubles, one "X, Y" line per point,
            // with no trailing newline.
            return String.Join(Environment.NewLine, points.Select(p => $"{p.X}, {p.Y}"));
        }

        #endregion // Methods
    }
}
