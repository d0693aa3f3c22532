/*
 * Pairs an extended line with an intersection point it passes through, and orders such pairs by
 * point, then by line, so they can be grouped, sorted and matched by value.
 */
using System;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// One extended line passing through an intersection point.
  /// </summary>
  public sealed class ExtendedSnapLineIntersection : IComparable<ExtendedSnapLineIntersection>
  {
    public ExtendedSnapLineIntersection(ExtendedSnapLineData line, Point3D snappedPoint)
    {
      // The line is required because CompareTo calls Line.CompareTo directly.
      Line = line ?? throw new ArgumentNullException(nameof(line));
      SnappedPoint = snappedPoint ?? throw new ArgumentNullException(nameof(snappedPoint));
    }

    public ExtendedSnapLineData Line { get; }

    public Point3D SnappedPoint { get; }

    public bool IsEqual(ExtendedSnapLineIntersection other)
    {
      return CompareTo(other) == 0;
    }

    /// <summary>
    /// Orders by point, then by line.
    /// </summary>
    public int CompareTo(ExtendedSnapLineIntersection other)
    {
      // A null other sorts before this instance.
      if (other == null)
      {
        return 1;
      }

      int result = EyeshotSnappingProviderBase.PointComparer.Compare(SnappedPoint, other.SnappedPoint);
      return result != 0 ? result : Line.CompareTo(other.Line);
    }
  }
}
