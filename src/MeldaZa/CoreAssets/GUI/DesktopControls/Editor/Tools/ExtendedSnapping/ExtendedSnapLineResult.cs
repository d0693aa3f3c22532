/*
 * Pairs an extended line with the point snapped onto it; unlike an intersection entry, neither
 * value is checked for null.
 */
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// A snap onto one extended line.
  /// </summary>
  public sealed class ExtendedSnapLineResult
  {
    public ExtendedSnapLineResult(ExtendedSnapLineData line, Point3D snappedPoint)
    {
      Line = line;
      SnappedPoint = snappedPoint;
    }

    public ExtendedSnapLineData Line { get; }

    public Point3D SnappedPoint { get; }
  }
}
