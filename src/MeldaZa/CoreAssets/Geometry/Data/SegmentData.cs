namespace MeldaZa.CoreAssets.Geometry.Data
{
    using System;
    using System.Diagnostics;
    using CoreUtilities;
    using GeometryCalculations;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Geometry.Helpers;

    /// <summary>
    /// A 2D segment whose endpoints cannot change after construction, so the bounds cached by the
    /// constructors never go out of date. The line equation is built on first use and then kept.
    /// </summary>
    [DebuggerDisplay("{StartPoint} -> {EndPoint}")]
    public class SegmentData
    {
        private LineEquation equation;
        /// <summary>
        /// These are the bounding box of the two endpoints. Every constructor fills them in, and
        /// only Overlaps reads them.
        /// </summary>
        private readonly double minX;
        private readonly double maxX;
        private readonly double minY;
        private readonly double maxY;
        private Point startPoint;
        private Point endPoint;

        public SegmentData(Point startPoint, Point endPoint)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;

            // The bounds do not depend on endpoint order: (5,1)->(2,4) gives X 2..5 and Y 1..4.
            this.maxX = Math.Max(startPoint.X, endPoint.X);
            this.minY = Math.Min(startPoint.Y, endPoint.Y);
            this.maxY = Math.Max(startPoint.Y, endPoint.Y);
            this.minX = Math.Min(startPoint.X, endPoint.X);
        }

        public SegmentData(Point3D startPoint, Point3D endPoint)
            : this(PointsConverter.ToPoint2D(startPoint), PointsConverter.ToPoint2D(endPoint))
        {
        }

        public SegmentData(SegmentData segmentData)
        {
            Guard.RequireNotNull(
                segmentData,
                nameof(segmentData),
                Component.Geometry,
                "{7E9C8929-D63A-47E5-BE4D-6CAA190ED09E}");

            // Only the endpoints are copied. The bounds are recomputed here, and the line equation
            // is rebuilt on first use.
            this.StartPoint = segmentData.StartPoint;
            this.EndPoint = segmentData.EndPoint;

            this.minX = Math.Min(this.StartPoint.X, this.EndPoint.X);
            this.maxX = Math.Max(this.StartPoint.X, this.EndPoint.X);
            this.minY = Math.Min(this.StartPoint.Y, this.EndPoint.Y);
            this.maxY = Math.Max(this.StartPoint.Y, this.EndPoint.Y);
        }

        /// <summary>
        /// Exact floating-point comparison with no tolerance. IsVertical goes through the line
        /// equation instead.
        /// </summary>
        public bool IsVerticalFast => this.StartPoint.X == this.EndPoint.X;

        public bool IsHorizontalFast => this.StartPoint.Y == this.EndPoint.Y;

        private LineEquation Equation
        {
            get
            {
                // Cached for the lifetime of the object. The endpoint setters are private, so the
                // equation cannot go out of date.
                if (this.equation == null)
                {
                    this.equation = new LineEquation(this.StartPoint, this.EndPoint);                    
                }

                return this.equation;
            }
        }

        public Point StartPoint
        {
            get
            {
                return this.startPoint;
            }
            private set
            {
                this.startPoint = value;
            }
        }

        public Point EndPoint
        {
            get
            {
                return this.endPoint;
            }
            private set
            {
                this.endPoint = value;
            }
        }

        /// <summary>
        /// Determines whether this segment is vertical.
        /// </summary>
        /// <returns>true if vertical, false otherwise.</returns>
        public bool IsVertical()
        {
            return this.Equation.IsParallelTo(LineEquation.YAxis, false);
        }

        /// <summary>
        /// Determines whether this segment is horizontal.
        /// </summary>
        /// <returns>true if horizontal, false otherwise.</returns>
        public bool IsHorizontal()
        {
            return this.Equation.IsParallelTo(LineEquation.XAxis, false);
        }

        /// <summary>
        /// Determines whether <paramref name="point"/> is an enpoint of this segment.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>true if point is a segment endpoint, false otherwise.</returns>
        public bool ContainsPoint(Point point)
        {
            // Matches within the ArePointsNear tolerance, unlike GetSharedEndpoint, which needs
            // exact equality.
            return PointsConverter.ArePointsNear(this.StartPoint, point) || PointsConverter.ArePointsNear(this.EndPoint, point);
        }

        /// <summary>
        /// Returns the segment common point if <paramref name="segment"/> and this segment have one.
        /// An example of that is segments with form AB and BC. In this case the common point is B.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns>The common point if exists, otherwise null.</returns>
        public Point? GetSharedEndpoint(SegmentData segment)
        {
            Guard.RequireNotNull(
                segment,
                nameof(segment),
                Component.Geometry,
                "{1CC207BE-5AE5-42D4-AA83-2EB43C953B35}");

            // Uses exact point equality. The start point is checked first, so for an identical or
            // reversed segment the start point is returned.
            if (this.StartPoint == segment.StartPoint)
            {
                // A -> B, A -> C
                return this.StartPoint;
            }
            else if (this.StartPoint == segment.EndPoint)
            {
                // A -> B, C -> A
                return this.StartPoint;
            }
            else if (this.EndPoint == segment.EndPoint)
            {
                // B -> A, C -> A
                return this.EndPoint;
            }
            else if (this.EndPoint == segment.StartPoint)
            {
                // B -> A, A -> C
                return this.EndPoint;
            }
            else
            {
                return null;
            }
        }

        public Point GetIntersectionPoint()
        {
            // Returns the midpoint of this segment; no second segment is involved.
            return SegmentGeometry.GetMidpoint(this);
        }

        /// <summary>
        /// Whether a walk along this segment can start at the point: the point equals one of the
        /// two end points exactly.
        /// </summary>
        public bool EqualStartPoint(Point point)
        {
            return this.StartPoint == point || this.EndPoint == point;
        }

        public bool Overlaps(SegmentData other)
        {
            // This is an inclusive bounding-box test only. Boxes that merely touch count, and
            // segments whose boxes overlap may still not cross. For example, (0,0)->(2,2) and
            // (2,2)->(3,0) overlap at X = 2. Throws NullReferenceException when other is null.
            return (this.minX <= other.maxX) && (this.maxX >= other.minX) && (this.maxY >= other.minY) && (this.minY <= other.maxY);
        }

        public SegmentData Translate(
            double xCoordinateChange,
            double yCoordinateChange,
            double zCoordinateChange = 0)
        {
            // The shift is applied to Point3D copies, and the result is built through the Point3D
            // constructor. This segment is left unchanged.
            var startPoint = new Point3D(this.StartPoint.X, this.StartPoint.Y);
            startPoint.Offset(
                xCoordinateChange,
                yCoordinateChange,
                zCoordinateChange);

            var endPoint = new Point3D(this.EndPoint.X, this.EndPoint.Y);
            endPoint.Offset(
                xCoordinateChange,
                yCoordinateChange,
                zCoordinateChange);

            var result = new SegmentData(
                startPoint,
                endPoint);

            return result;
        }
    }
}
