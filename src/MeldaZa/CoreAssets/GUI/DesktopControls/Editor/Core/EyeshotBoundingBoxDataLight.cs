using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Axis-aligned rectangle in the XY plane. The four limits are the source of truth, and the
    /// corners, center and sizes are derived from them.
    /// </summary>
    public sealed class EyeshotBoundingBoxDataLight
    {
        /// <summary>
        /// Used only by CloneRaw, which fills every property itself and skips Construct.
        /// </summary>
        private EyeshotBoundingBoxDataLight() { }
        #region CTORS

        public EyeshotBoundingBoxDataLight(BoundingBoxDataLight other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            MinX = other.MinX;
            MaxX = other.MaxX;
            MinY = other.MinY;
            MaxY = other.MaxY;
            Construct();
        }

        /// <summary>
        /// Creates a square bounding box containing the specified globally aligned <paramref name="point"/> within the specified <paramref name="radius"/>.
        /// </summary>
        /// <param name="point">The origin of the box.</param>
        /// <param name="radius">The half width and height of the box.</param>
        public EyeshotBoundingBoxDataLight(Point2D point, double radius)
            : this(point.X - radius, point.X + radius, point.Y - radius, point.Y + radius)
        {
        }

        /// <summary>
        /// Creates a bounding box containing the specified globally aligned location.
        /// </summary>
        public EyeshotBoundingBoxDataLight(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
            Construct();
        }

        /// <summary>
        /// Limits are taken as given with no reordering; bottomLeft must hold the smaller
        /// coordinates for Width and Height to be non-negative.
        /// </summary>
        public EyeshotBoundingBoxDataLight(Point2D bottomLeft, Point2D topRight)
        {
            MinX = bottomLeft.X;
            MaxX = topRight.X;
            MinY = bottomLeft.Y;
            MaxY = topRight.Y;
            Construct();
        }

        public EyeshotBoundingBoxDataLight(IList<NetTopologySuite.Geometries.Coordinate> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            // Seeded so that the first point sets every limit. An empty list leaves MinX above
            // MaxX and MinY above MaxY, and such a box contains no point and overlaps nothing.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            foreach (var point in points)
            {
                minX = Math.Min(point.X, minX);
                minY = Math.Min(point.Y, minY);
                maxX = Math.Max(point.X, maxX);
                maxY = Math.Max(point.Y, maxY);
            }
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
            Construct();
        }

        public EyeshotBoundingBoxDataLight(IList<Point3D> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            // Seeded so that the first point sets every limit. An empty list leaves MinX above
            // MaxX and MinY above MaxY, and such a box contains no point and overlaps nothing.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            foreach (Point3D pt in points)
            {
                // The cast to Point2D drops Z, so points at different heights give the same
                // footprint.
                var point = ((Point2D)pt);
                minX = Math.Min(point.X, minX);
                minY = Math.Min(point.Y, minY);
                maxX = Math.Max(point.X, maxX);
                maxY = Math.Max(point.Y, maxY);
            }
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
            Construct();
        }

        #endregion CTORS

        #region PROPERTIES
        /// <summary>
        /// Gets the minimum global X coordinate of the box.
        /// </summary>
        public double MinX { get; private set; }

        /// <summary>
        /// Gets the maximum global X coordinate of the box.
        /// </summary>
        public double MaxX { get; private set; }

        /// <summary>
        /// Gets the minimum global Y coordinate of the box.
        /// </summary>
        public double MinY { get; private set; }

        /// <summary>
        /// Gets the maximum global Y coordinate of the box.
        /// </summary>
        public double MaxY { get; private set; }

        /// <summary>
        /// Gets the top left corner of the box.
        /// </summary>
        public Point3D TopLeft { get; private set; }

        /// <summary>
        /// Gets the bottom left corner of the box.
        /// </summary>
        public Point3D BottomLeft { get; private set; }

        /// <summary>
        /// Gets the top right corner of the box.
        /// </summary>
        public Point3D TopRight { get; private set; }

        /// <summary>
        /// Gets the bottom right corner of the box.
        /// </summary>
        public Point3D BottomRight { get; private set; }

        public Point3D Center { get; private set; }

        public double Width { get; private set; }
        public double Height { get; private set; }

        #endregion PROPERTIES



        #region ENUMERATION
        /// <summary>
        /// Counterclockwise from the bottom left. The corners are read when enumerated, so a later
        /// Translate or Rotate shows up in an unfinished enumeration.
        /// </summary>
        public IEnumerable<Point3D> EnumerateCorners()
        {
            yield return BottomLeft;
            yield return BottomRight;
            yield return TopRight;
            yield return TopLeft;
        }

        #endregion ENUMERATION

        #region STATIC METHODS
        /// <summary>
        /// Create a clone of all the specified <paramref name="boxes"/> and translate them with the specified <paramref name="translation"/>.
        /// </summary>
        /// <param name="boxes"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public static IList<EyeshotBoundingBoxDataLight> Clone(IList<EyeshotBoundingBoxDataLight> boxes, Point3D translation = null)
        {
            if (translation != null)
            {
                // Each box is cloned before it is translated, because Translate changes the box it
                // is called on.
                return boxes.Select(b => b.CloneRaw().Translate(translation)).ToList();
            }
            else
            {
                return boxes.Select(b => b.CloneRaw()).ToList();
            }
        }

        /// <summary>
        /// Create a clone of all the specified <paramref name="boxes"/> and translate them with the specified <paramref name="translation"/>.
        /// </summary>
        /// <param name="boxes"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public static IList<EyeshotBoundingBoxDataLight> Clone(IList<EyeshotBoundingBoxDataLight> boxes, Vector3D translation = null)
        {
            if (translation != null)
            {
                // Each box is cloned before it is translated, because Translate changes the box it
                // is called on.
                return boxes.Select(b => b.CloneRaw().Translate(translation)).ToList();
            }
            else
            {
                return boxes.Select(b => b.CloneRaw()).ToList();
            }
        }
        #endregion STATIC METHODS
        /// <summary>
        /// Copies the stored corners, center and sizes as they stand rather than rebuilding them
        /// from the limits as Clone does; the corner points are cloned so moving the copy leaves
        /// this box untouched.
        /// </summary>
        public EyeshotBoundingBoxDataLight CloneRaw()
        {
            return new EyeshotBoundingBoxDataLight()
            {
                BottomLeft = BottomLeft.Clone() as Point3D,
                BottomRight = BottomRight.Clone() as Point3D,
                TopLeft = TopLeft.Clone() as Point3D,
                TopRight = TopRight.Clone() as Point3D,
                Center = Center.Clone() as Point3D,
                Width = Width,
                Height = Height,
                MinX = MinX,
                MinY = MinY,
                MaxX = MaxX,
                MaxY = MaxY
            };
        }

        // Non-static
        /// <summary>
        /// Create a clone of this box.
        /// </summary>
        /// <returns></returns>
        public EyeshotBoundingBoxDataLight Clone()
        {
            // Rebuilds every derived value from the four limits through the public constructor.
            return new EyeshotBoundingBoxDataLight(MinX, MaxX, MinY, MaxY);
        }

        /// <summary>
        /// Translates the corners of this bounding box.
        /// </summary>
        /// <param name="point"></param>
        public EyeshotBoundingBoxDataLight Translate(Point3D point)
        {
            // Only X and Y move the limits, while the corners and center also take the Z
            // component. The box itself is changed and returned for chaining.
            MinX += point.X;
            MinY += point.Y;
            MaxX += point.X;
            MaxY += point.Y;
            TopLeft += point;
            BottomLeft += point;
            TopRight += point;
            BottomRight += point;
            Center += point;
            return this;
        }

        /// <summary>
        /// Rotate this bounding box by the specified <paramref name="angleDeg"/>.
        /// </summary>
        /// <param name="angleDeg"></param>
        public EyeshotBoundingBoxDataLight Rotate(double angleDeg)
        {
            // Angles below 0.001 degrees either way return the box unchanged, so small rotations
            // cost nothing.
            if (Math.Abs(angleDeg) < 0.001) return this;
            // Each corner is turned about the current Center; the new limits are then the extremes
            // of the four turned corners.
            BottomLeft = EyeshotHelper.Rotate(BottomLeft, Center, angleDeg);
            BottomRight = EyeshotHelper.Rotate(BottomRight, Center, angleDeg);
            TopLeft = EyeshotHelper.Rotate(TopLeft, Center, angleDeg);
            TopRight = EyeshotHelper.Rotate(TopRight, Center, angleDeg);
            // The result encloses the rotated rectangle, so it grows: a 2 by 2 box turned 45
            // degrees spans about 2.83 in each direction.
            MinX = Math.Min(
                Math.Min(BottomLeft.X, BottomRight.X),
                Math.Min(TopLeft.X, TopRight.X));
            MaxX = Math.Max(
                Math.Max(BottomLeft.X, BottomRight.X),
                Math.Max(TopLeft.X, TopRight.X));
            MinY = Math.Min(
                Math.Min(BottomLeft.Y, BottomRight.Y),
                Math.Min(TopLeft.Y, TopRight.Y));
            MaxY = Math.Max(
                Math.Max(BottomLeft.Y, BottomRight.Y),
                Math.Max(TopLeft.Y, TopRight.Y));
            // The corners, centre and sizes are rebuilt axis-aligned from the new limits, so the
            // box never stores a tilted shape.
            Construct();
            return this;
        }

        public EyeshotBoundingBoxDataLight Translate(Vector3D vector)
        {
            // Only X and Y move the limits, while the corners and center also take the Z
            // component. The box itself is changed and returned for chaining.
            MinX += vector.X;
            MinY += vector.Y;
            MaxX += vector.X;
            MaxY += vector.Y;
            TopLeft += vector;
            BottomLeft += vector;
            TopRight += vector;
            BottomRight += vector;
            Center += vector;
            return this;
        }

        /// <summary>
        /// Determine if this box overlaps the given one. This method
        /// only performs a bounding box overlap and nothing more precise.
        /// It is used as a preliminary filter in some cases.
        /// </summary>
        /// <param name="boundingBoxData">The box to test for overlap.</param>
        /// <returns>True if the given box overlaps this one.</returns>
        public bool Overlaps(EyeshotBoundingBoxDataLight boundingBoxData)
        {
            // Edges count: boxes spanning 0 to 1 and 1 to 2 on X overlap, though Intersects
            // rejects them.
            return boundingBoxData != null &&
                MinX <= boundingBoxData.MaxX && MaxX >= boundingBoxData.MinX &&
                    MaxY >= boundingBoxData.MinY && MinY <= boundingBoxData.MaxY;
        }

        /// <summary>
        /// Determines whether this bounding box intersects the specified other bounding box (that is, 
        /// if their intersection is not empty). Unlike <see cref="Overlaps"/> this checks the
        /// two boxes exclusive of their edges. 
        /// </summary>
        public bool Intersects(EyeshotBoundingBoxDataLight other)
        {
            if (other is null)
                return false;
            // Strict comparisons, so boxes that only touch along an edge or corner do not
            // intersect.
            return MinX < other.MaxX && MaxX > other.MinX && MaxY > other.MinY && MinY < other.MaxY;
        }

        /// <summary>
        /// Test if a point is inside this box, inclusive of the edges.
        /// </summary>
        /// <param name="point">The location to test.</param>
        /// <returns>True if inside, false if outside.</returns>
        public bool IsInside(Point2D point)
        {
            return IsInside(point.X, point.Y);
        }

        /// <summary>
        /// Test if a point is inside this box, inclusive of the edges.
        /// </summary>
        /// <param name="x">The x coordinate to test.</param>
        /// <param name="y">The y coordinate to test.</param>
        /// <returns>True if inside, false if outside.</returns>
        public bool IsInside(double x, double y)
        {
            return x >= MinX && x <= MaxX && y >= MinY && y <= MaxY;
        }
        public bool IsInside(Point2D point, double epsilon)
        {
            // Each edge takes the tolerance separately: with MinX 0 and epsilon 0.01, X = -0.005
            // still counts as inside.
            return (point.X >= MinX || Math.Abs(point.X - MinX) <= epsilon) &&
                   (point.X <= MaxX || Math.Abs(point.X - MaxX) <= epsilon) &&
                   (point.Y >= MinY || Math.Abs(point.Y - MinY) <= epsilon) &&
                   (point.Y <= MaxY || Math.Abs(point.Y - MaxY) <= epsilon);
        }

        /// <summary>
        /// Equality comparison
        /// </summary>
        /// <param name="otherBoundingBox">Other bounding box to compare with</param>
        /// <returns></returns>
        public bool Equals(EyeshotBoundingBoxDataLight otherBoundingBox)
        {
            // Exact floating-point comparison of the four limits only; corners, center and sizes
            // are not compared.
            if (
            this.MinX == otherBoundingBox.MinX &&
            this.MaxX == otherBoundingBox.MaxX &&
            this.MinY == otherBoundingBox.MinY &&
            this.MaxY == otherBoundingBox.MaxY
            )
            {
                return true;
            }
            return false;
        }

        public bool Contains(EyeshotBoundingBoxDataLight box)
        {
            // Inclusive on all sides, so a box contains any box equal to it.
            return (MinX <= box.MinX) && (MaxX >= box.MaxX) && (MinY <= box.MinY) && (MaxY >= box.MaxY);
        }

        /// <summary>
        /// Extend coordinates
        /// </summary>
        /// <param name="uniform">Uniform dimension to extend</param>
        public void Extend(double uniform)
        {
            // A negative value shrinks the box; shrinking past half the width or height leaves a
            // minimum above its maximum.
            MinX -= uniform;
            MaxX += uniform;
            MinY -= uniform;
            MaxY += uniform;

            // Corners, center and sizes depend on the limits and must be rebuilt after they
            // change.
            Construct();
        }

        /// <summary>
        /// Extend coordinates
        /// </summary>
        /// <param name="left">Left Coordinate to extend</param>
        /// <param name="right">Right Coordinate to extend</param>
        /// <param name="bottom">Bottom Coordinate to extend</param>
        /// <param name="top">Top Coordinate to extend</param>
        public void Extend(double left, double right, double bottom, double top)
        {
            MinX -= left;
            MaxX += right;
            MinY -= bottom;
            MaxY += top;

            // Corners, center and sizes depend on the limits and must be rebuilt after they
            // change.
            Construct();
        }

        #region NON-PUBLIC METHODS

        /// <summary>
        /// Must run after all four limits are set; every constructor but the private one ends here.
        /// The corners have Z = 0.
        /// </summary>
        private void Construct()
        {
            TopLeft = new Point3D(MinX, MaxY);
            TopRight = new Point3D(MaxX, MaxY);
            BottomLeft = new Point3D(MinX, MinY);
            BottomRight = new Point3D(MaxX, MinY);
            // Midpoint of the limits: X from 2 to 6 gives a center X of 4.
            Center = new Point3D(MinX + ((MaxX - MinX) / 2), MinY + ((MaxY - MinY) / 2));
            // Width and Height are negative when a minimum exceeds its maximum.
            Width = MaxX - MinX;
            Height = MaxY - MinY;
        }
        #endregion NON-PUBLIC METHODS

    }
}
