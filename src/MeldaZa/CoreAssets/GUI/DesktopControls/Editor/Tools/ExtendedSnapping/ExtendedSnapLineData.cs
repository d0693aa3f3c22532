using System;
using System.Collections.Generic;
using devDept.Geometry;
using GeometryCalculations;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// An unbounded guide line in the XY plane, given by a point on it and a unit direction. The
  /// direction is kept pointing to +X (or to +Y for vertical lines), so one geometric line has one
  /// direction.
  /// </summary>
  public sealed class ExtendedSnapLineData : IComparable<ExtendedSnapLineData>
  {
    private ExtendedSnapLineData(Point3D point, double directionX, double directionY, ExtendedSnapLineType type)
    {
      double length = Math.Sqrt(directionX * directionX + directionY * directionY);
      directionX /= length;
      directionY /= length;

      if (directionX < 0d || (directionX == 0d && directionY < 0d))
      {
        directionX = -directionX;
        directionY = -directionY;
      }

      Point = new Point3D(point.X, point.Y);
      DirectionX = directionX;
      DirectionY = directionY;
      Type = type;
    }

    public Point3D Point { get; }

    public double DirectionX { get; }

    public double DirectionY { get; }

    public ExtendedSnapLineType Type { get; }

    /// <summary>
    /// Signed distance of the line from the origin, measured along the left normal of the direction.
    /// Lines with equal direction and offset are the same geometric line.
    /// </summary>
    public double Offset => DirectionX * Point.Y - DirectionY * Point.X;

    /// <summary>
    /// Horizontal line through the point when isHorizontal, vertical otherwise.
    /// </summary>
    public static ExtendedSnapLineData Create(Point3D point, ExtendedSnapLineType type, bool isHorizontal)
    {
      return isHorizontal
        ? new ExtendedSnapLineData(point, 1d, 0d, type)
        : new ExtendedSnapLineData(point, 0d, 1d, type);
    }

    /// <summary>
    /// The horizontal and the vertical line through the point.
    /// </summary>
    public static IEnumerable<ExtendedSnapLineData> CreateBoth(Point3D point, ExtendedSnapLineType type)
    {
      yield return Create(point, type, true);
      yield return Create(point, type, false);
    }

    /// <summary>
    /// The line through both points. Coincident points give a horizontal line through start.
    /// </summary>
    public static ExtendedSnapLineData CreateLine(Point3D start, Point3D end, ExtendedSnapLineType type)
    {
      double dx = end.X - start.X;
      double dy = end.Y - start.Y;

      if (CoordinateComparer.BasicallyEquals(dx, 0d) && CoordinateComparer.BasicallyEquals(dy, 0d))
      {
        return Create(start, type, true);
      }

      return new ExtendedSnapLineData(start, dx, dy, type);
    }

    /// <summary>
    /// Foot of the perpendicular from the point onto the line.
    /// </summary>
    public Point3D Project(Point2D point)
    {
      double t = (point.X - Point.X) * DirectionX + (point.Y - Point.Y) * DirectionY;
      return new Point3D(Point.X + t * DirectionX, Point.Y + t * DirectionY);
    }

    public double DistanceTo(Point2D point)
    {
      return Math.Abs((point.X - Point.X) * DirectionY - (point.Y - Point.Y) * DirectionX);
    }

    /// <summary>
    /// Intersection of two non-parallel lines; each out value pairs the point with one of the lines.
    /// </summary>
    public bool GetIntersections(ExtendedSnapLineData other, out ExtendedSnapLineIntersection intersection,
      out ExtendedSnapLineIntersection otherIntersection)
    {
      intersection = null;
      otherIntersection = null;

      if (other == null)
      {
        return false;
      }

      double cross = DirectionX * other.DirectionY - DirectionY * other.DirectionX;
      if (CoordinateComparer.BasicallyEquals(cross, 0d))
      {
        return false;
      }

      double t = ((other.Point.X - Point.X) * other.DirectionY - (other.Point.Y - Point.Y) * other.DirectionX) / cross;
      var point = new Point3D(Point.X + t * DirectionX, Point.Y + t * DirectionY);

      intersection = new ExtendedSnapLineIntersection(this, point);
      otherIntersection = new ExtendedSnapLineIntersection(other, point);
      return true;
    }

    /// <summary>
    /// Orders by direction, then by offset, then by type; 0 means the same line from the same source.
    /// </summary>
    public int CompareTo(ExtendedSnapLineData other)
    {
      if (other == null)
      {
        return 1;
      }

      int result = CompareCoordinate(DirectionX, other.DirectionX);
      if (result != 0)
      {
        return result;
      }

      result = CompareCoordinate(DirectionY, other.DirectionY);
      if (result != 0)
      {
        return result;
      }

      result = CompareCoordinate(Offset, other.Offset);
      if (result != 0)
      {
        return result;
      }

      return Type.CompareTo(other.Type);
    }

    internal static int CompareCoordinate(double a, double b)
    {
      return CoordinateComparer.BasicallyEquals(a, b) ? 0 : a.CompareTo(b);
    }
  }
}
