using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// Axis-aligned bounding rectangle of points in the XY plane.
    /// </summary>
    public sealed class BoundingBoxData : BoundingBoxDataLight
    {
        public BoundingBoxData()
        {
        }

        public BoundingBoxData(double minX, double maxX, double minY, double maxY) : base(minX, maxX, minY, maxY)
        {
        }

        public BoundingBoxData(Point first, Point second)
            : base(Math.Min(first.X, second.X), Math.Max(first.X, second.X), Math.Min(first.Y, second.Y), Math.Max(first.Y, second.Y))
        {
        }

        public BoundingBoxData(IEnumerable<Point> points) : base(points)
        {
        }

        public BoundingBoxData(BoundingBoxDataLight other) : base(other.MinX, other.MaxX, other.MinY, other.MaxY)
        {
        }

        public Point BottomLeft => new Point(MinX, MinY);

        public Point BottomRight => new Point(MaxX, MinY);

        public Point TopLeft => new Point(MinX, MaxY);

        public Point TopRight => new Point(MaxX, MaxY);

        public SegmentData BottomEdge => new SegmentData(BottomLeft, BottomRight);

        public SegmentData RightEdge => new SegmentData(BottomRight, TopRight);

        /// <summary>
        /// The four corners, counter-clockwise from the bottom-left one.
        /// </summary>
        public IEnumerable<Point> Points => new[] { BottomLeft, BottomRight, TopRight, TopLeft };

        public Rect Rect => new Rect(BottomLeft, TopRight);

        public static BoundingBoxData FromPoints(IEnumerable<Point> points) => new BoundingBoxData(points);

        public Point GetCenter() => CenterPoint();

        public Point GetBoundsCenter() => CenterPoint();

        public bool ContainsPoint2d(double x, double y) => Contains(new Point(x, y));

        public bool Intersects(BoundingBoxDataLight other) => Intersect(other);

        public bool IsEqual(BoundingBoxDataLight other) =>
            other != null && MinX == other.MinX && MaxX == other.MaxX && MinY == other.MinY && MaxY == other.MaxY;

        /// <summary>
        /// Moves every side outwards by the amount.
        /// </summary>
        public void EnlargeBy(double amount) => EnlargeBy(amount, amount, amount, amount);

        /// <summary>
        /// Moves the left, right, bottom and top sides outwards by their amounts.
        /// </summary>
        public void EnlargeBy(double left, double right, double bottom, double top)
        {
            MinX -= left;
            MaxX += right;
            MinY -= bottom;
            MaxY += top;
        }

        /// <summary>
        /// Widens the box so that it reaches x.
        /// </summary>
        public void ExpandToX(double x)
        {
            MinX = Math.Min(MinX, x);
            MaxX = Math.Max(MaxX, x);
        }

        /// <summary>
        /// Heightens the box so that it reaches y.
        /// </summary>
        public void ExpandToY(double y)
        {
            MinY = Math.Min(MinY, y);
            MaxY = Math.Max(MaxY, y);
        }

        /// <summary>
        /// The smallest box holding this box and the other one.
        /// </summary>
        public BoundingBoxData GetUnionBoundingBox(BoundingBoxDataLight other)
        {
            if (other == null)
                return Clone();
            return new BoundingBoxData(Math.Min(MinX, other.MinX), Math.Max(MaxX, other.MaxX), Math.Min(MinY, other.MinY), Math.Max(MaxY, other.MaxY));
        }

        /// <summary>
        /// True when the rectangles share any point, touching edges included.
        /// </summary>
        public bool Overlaps(BoundingBoxDataLight other) => Intersect(other);

        public bool isBoundingBoxIntersectWithOther(BoundingBoxDataLight other) => Intersect(other);

        public bool IntersectsWith(BoundingBoxDataLight other) => Intersect(other);

        /// <summary>
        /// The four edges, counter-clockwise from the bottom-left corner.
        /// </summary>
        public IEnumerable<SegmentData> Segments
        {
            get
            {
                var bottomLeft = new Point(MinX, MinY);
                var bottomRight = new Point(MaxX, MinY);
                var topRight = new Point(MaxX, MaxY);
                var topLeft = new Point(MinX, MaxY);
                yield return new SegmentData(bottomLeft, bottomRight);
                yield return new SegmentData(bottomRight, topRight);
                yield return new SegmentData(topRight, topLeft);
                yield return new SegmentData(topLeft, bottomLeft);
            }
        }

        /// <summary>
        /// True when the horizontal line at y runs through the inside of the box, from x to the
        /// right edge.
        /// </summary>
        public bool IsFullyCoveringBottomBorderOfTrapez(double x, double y) => y > MinY && y < MaxY && x <= MaxX;

        public BoundingBoxData Clone() => new BoundingBoxData(MinX, MaxX, MinY, MaxY);

        /// <summary>
        /// A separate copy of the box for the grid renderer.
        /// </summary>
        public BoundingBoxData ToLegaxyModel() => Clone();
    }
}
