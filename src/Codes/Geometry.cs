/*
 * Holds a segment type that carries two 3D points, a color and an optional mesh element. Two
 * triangle structs locate where a scalar level crosses a triangle's edges. Each triangle stores
 * three corner vertices with values; Classify records a level band, updates each vertex's status
 * and folds the three statuses into one OptionKind code that HasCase compares against. The
 * PointBetween methods linearly interpolate along a chosen edge to the position where the value
 * equals a requested level, rounding the result. The extended variant can split an edge at an
 * extra point with a known value and interpolate on one piece.
 */
using System;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using Color = System.Drawing.Color;

namespace Codes
{
    #region ColoredSegment

    /// <summary>
    /// Plain mutable holder; Element is null when the constructor's optional argument is omitted.
    /// </summary>
    public sealed class ColoredSegment
    {
        public ColoredSegment(Point3D startPoint, Point3D endPoint, Color color, MeshElement element = null)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            Color = color;
            Element = element;
        }
        public Point3D StartPoint { get; set; }
        public Point3D EndPoint { get; set; }
        public Color Color { get; set; }
        public MeshElement Element { get; set; }
    }
    #endregion

    #region Segment
    /// <summary>
    /// Mutable struct: Classify and SetCorners change its fields, so they must be called on the
    /// stored variable, not on a copy returned by a property or indexer, or the update is lost.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Type} - {Top} - {Right} - {Left}")]
    internal struct TriangleCell
    {
        private readonly string type;

        /// <summary>
        /// The first corner is cvLeft, the second cvMiddle and the third cvRight; the PointBetween
        /// method names use this numbering.
        /// </summary>
        public ContourVertex cvLeft, cvMiddle, cvRight;

        /// <summary>
        /// Holds default(OptionKind) until Classify runs, so HasCase only reflects a band after
        /// Classify has been called.
        /// </summary>
        public OptionKind contourCase;

        public double lowerLevel;

        public double upperLevel;

        public TriangleCell(Point a, Point b, Point c, double va, double vb, double vc, String type)
        {
            this.type = type;
            this.cvLeft = new ContourVertex(a, va);
            this.cvMiddle = new ContourVertex(b, vb);
            this.cvRight = new ContourVertex(c, vc);
            this.lowerLevel = this.upperLevel = 0d;
            this.contourCase = default(OptionKind);
        }

        public TriangleCell(string type)
        {
            this.type = type;
            this.cvLeft = default(ContourVertex);
            this.cvMiddle = default(ContourVertex);
            this.cvRight = default(ContourVertex);
            this.lowerLevel = this.upperLevel = 0d;
            this.contourCase = default(OptionKind);
        }

        public string Type => this.type;

        /// <summary>
        /// Each PointBetween method returns the point on the edge from the first-named corner
        /// toward the second-named corner where the value reaches v. A null v returns the
        /// second-named corner's location.
        /// </summary>
        public Point PointBetweenThirdAndSecond(double? v) => GetCoordsAtVal(this.cvRight, this.cvMiddle, v);

        public Point PointBetweenSecondAndThird(double? v) => GetCoordsAtVal(this.cvMiddle, this.cvRight, v);

        public Point PointBetweenThirdAndFirst(double? v) => GetCoordsAtVal(this.cvRight, this.cvLeft, v);

        public Point PointBetweenFirstAndThird(double? v) => GetCoordsAtVal(this.cvLeft, this.cvRight, v);

        public Point PointBetweenSecondAndFirst(double? v) => GetCoordsAtVal(this.cvMiddle, this.cvLeft, v);

        public Point PointBetweenFirstAndSecond(double? v) => GetCoordsAtVal(this.cvLeft, this.cvMiddle, v);

        public bool HasCase(OptionKind ts) => this.contourCase == ts;

        public void Classify(double lowerLevel, double upperLevel, bool isLast, bool isFirst)
        {
            this.lowerLevel = lowerLevel;
            this.upperLevel = upperLevel;
            this.cvLeft.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            this.cvRight.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            this.cvMiddle.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            // Weights 9, 3 and 1 combine the three statuses into one number. For example, right 1,
            // middle 0 and left 2 give 9 + 0 + 2 = 11. The sum is cast directly, so OptionKind's
            // numeric values must follow this encoding.
            this.contourCase = (OptionKind)(9 * (int)this.cvRight.Status + 3 * (int)this.cvMiddle.Status + (int)this.cvLeft.Status);
        }

        public void SetCorners(Point l, Point m, Point r, double firstValue, double secondValue, double thirdValue, bool keepLocation)
        {
            this.cvLeft.Set(l, firstValue, keepLocation);
            this.cvMiddle.Set(m, secondValue, keepLocation);
            this.cvRight.Set(r, thirdValue, keepLocation);
        }

        /// <summary>
        /// Callers pass val as the start corner's value, v1 as the end corner's value and v2 as the
        /// level. So div is |level - start| / |end - start|, the fraction of the way from c1 to c2;
        /// for example, start 10, end 20 and level 12 give 0.2. A fraction of 1 or more returns c2
        /// unchanged, and so does the infinity produced when both corner values are equal and the
        /// level differs.
        /// </summary>
        private Point GetCoordsAtVal(Point c1, Point c2, double val, double v1, double v2)
        {
            double div = Math.Abs(v2 - val) / Math.Abs(v1 - val);
            if (div >= 1) return c2;

            Vector vrt = c2 - c1;
            Point point = c1 + Vector.Multiply(vrt, div);
            // Only interpolated points are rounded; the early return of c2 above skips rounding.
            point.X = MeshGeneration.MeshMath.RoundToPrecision(point.X);
            point.Y = MeshGeneration.MeshMath.RoundToPrecision(point.Y);
            return point;
        }

        private Point GetCoordsAtVal(ContourVertex l, ContourVertex m, double? v)
        {
            if (v.HasValue == false) return m.Location;
            return GetCoordsAtVal(l.Location, m.Location, l.Value, m.Value, v.Value);
        }
    }

    /// <summary>
    /// Uses cbTop as the first corner, cbBottom as the second and cbLeft as the third.
    /// leftPoint/leftLevel and rightPoint/rightLevel are an extra point on an edge and the value
    /// there, stored by SetEdgePoints.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Type} - {Top} - {Right} - {Left}")]
    internal struct ExtendedTriangleCell
    {
        private readonly string type;
        public double leftLevel;

        public double rightLevel;

        public Point leftPoint;

        public Point rightPoint;

        public ContourVertex cbTop, cbBottom, cbLeft;

        public OptionKind contourCase;

        public double lowerLevel;

        public double upperLevel;

        public ExtendedTriangleCell(Point a, Point b, Point c, double va, double vb, double vc, string type)
        {
            this.type = type;
            this.cbTop = new ContourVertex(a, va);
            this.cbBottom = new ContourVertex(b, vb);
            this.cbLeft = new ContourVertex(c, vc);
            this.lowerLevel = 0d;
            this.upperLevel = 0d;
            this.contourCase = default(OptionKind);
            this.leftLevel = 0d;
            this.rightLevel = 0d;
            this.leftPoint = default(Point);
            this.rightPoint = default(Point);
        }

        public ExtendedTriangleCell(string type)
        {
            this.type = type;
            this.cbTop = default(ContourVertex);
            this.cbBottom = default(ContourVertex);
            this.cbLeft = default(ContourVertex);
            this.lowerLevel = 0d;
            this.upperLevel = 0d;
            this.contourCase = default(OptionKind);
            this.leftLevel = 0d;
            this.rightLevel = 0d;
            this.leftPoint = default(Point);
            this.rightPoint = default(Point);
        }

        public string Type => this.type;

        /// <summary>
        /// Edges between the second and third corners pass rightLevel and rightPoint, and edges
        /// between the first and third pass leftLevel and leftPoint. These are wrapped as non-null,
        /// so such edges always split at the stored point, which is default(Point) with level 0
        /// unless SetEdgePoints ran. The first-second edges pass nulls and interpolate straight
        /// between corners.
        /// </summary>
        public Point PointBetweenThirdAndSecond(double? v) => GetCoordsAtVal(this.cbLeft, this.cbBottom, v, new double?(this.rightLevel), new Point?(this.rightPoint));

        public Point PointBetweenSecondAndThird(double? v) => GetCoordsAtVal(this.cbBottom, this.cbLeft, v, new double?(this.rightLevel), new Point?(this.rightPoint));

        public Point PointBetweenThirdAndFirst(double? v) => GetCoordsAtVal(this.cbLeft, this.cbTop, v, new double?(this.leftLevel), new Point?(this.leftPoint));

        public Point PointBetweenFirstAndThird(double? v) => GetCoordsAtVal(this.cbTop, this.cbLeft, v, new double?(this.leftLevel), new Point?(this.leftPoint));

        public Point PointBetweenSecondAndFirst(double? v) => GetCoordsAtVal(this.cbBottom, this.cbTop, v, default(double?), default(Point?));

        public Point PointBetweenFirstAndSecond(double? v) => GetCoordsAtVal(this.cbTop, this.cbBottom, v, default(double?), default(Point?));

        public bool HasCase(OptionKind ts) => this.contourCase == ts;

        public ContourVertex FirstCorner => this.cbTop;

        public ContourVertex SecondCorner => this.cbBottom;

        public ContourVertex ThirdCorner => this.cbLeft;

        public void Classify(double lowerLevel, double upperLevel, bool isLast, bool isFirst)
        {
            this.lowerLevel = lowerLevel;
            this.upperLevel = upperLevel;
            this.cbTop.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            this.cbLeft.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            this.cbBottom.UpdateStatus(lowerLevel, upperLevel, isLast, isFirst);
            // Same 9/3/1 encoding as TriangleCell, with cbLeft weighted 9, cbBottom 3 and cbTop 1.
            this.contourCase = (OptionKind)(9 * (int)this.cbLeft.Status + 3 * (int)this.cbBottom.Status + (int)this.cbTop.Status);
        }

        public void SetCorners(Point l, Point m, Point r, double firstValue, double secondValue, double thirdValue, bool keepLocation)
        {
            this.cbTop.Set(l, firstValue, keepLocation);
            this.cbBottom.Set(m, secondValue, keepLocation);
            this.cbLeft.Set(r, thirdValue, keepLocation);
        }

        /// <summary>
        /// a and ab become the first-third edge's split point and value; b and ac become the
        /// second-third edge's.
        /// </summary>
        public void SetEdgePoints(Point a, double ab, Point b, double ac)
        {
            this.leftPoint = a;
            this.leftLevel = ab;
            this.rightPoint = b;
            this.rightLevel = ac;
        }

        /// <summary>
        /// Fraction of the way from a to b where the value reaches level. As in TriangleCell, a
        /// fraction of 1 or more returns b without rounding.
        /// </summary>
        private static Point GetCoordsAtVal(Point a, Point b, double startValue, double endValue, double level)
        {
            double div = Math.Abs(level - startValue) / Math.Abs(endValue - startValue);
            if (div >= 1) return b;

            var vrt = b - a;
            var point = a + Vector.Multiply(vrt, div);
            point.X = MeshGeneration.MeshMath.RoundToPrecision(point.X);
            point.Y = MeshGeneration.MeshMath.RoundToPrecision(point.Y);
            return point;
        }

        /// <summary>
        /// a and c are the start location and value, b and d the end, e the level, and f and g the
        /// split value and point. A level above f interpolates on the piece from g to b; otherwise
        /// it uses the piece from a to g. Without both f and g, the whole edge is used. For
        /// example, with start 0, split 10, end 30 and level 20, 20 &gt; 10, so div = |20 - 10| /
        /// |30 - 10| = 0.5, the midpoint of g and b. The piece is chosen by the level alone,
        /// whichever direction the edge is walked.
        /// </summary>
        private static Point GetCoordsAtVal(Point a, Point b, double c, double d, double e, double? f, Point? g)
        {
            if (e > f && f.HasValue && g.HasValue)
                return GetCoordsAtVal(g.Value, b, f.Value, d, e);
            if (g.HasValue && f.HasValue)
                return GetCoordsAtVal(a, g.Value, c, f.Value, e);
            return GetCoordsAtVal(a, b, c, d, e);
        }

        /// <summary>
        /// A null level returns the end corner's location, matching TriangleCell.
        /// </summary>
        private static Point GetCoordsAtVal(ContourVertex l, ContourVertex m, double? v, double? s, Point? p)
        {
            if (!v.HasValue) return m.Location;
            return GetCoordsAtVal(l.Location, m.Location, l.Value, m.Value, v.Value, s, p);
        }
    }
    #endregion
}
