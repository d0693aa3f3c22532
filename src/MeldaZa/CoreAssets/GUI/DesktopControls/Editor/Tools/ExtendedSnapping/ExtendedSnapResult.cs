using System.Collections.Generic;
using App.Diagrams;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// Outcome of a snap: the snapped point, the extended lines it lies on and the point snap it
  /// started from.
  /// </summary>
  public sealed class ExtendedSnapResult
  {
    public List<ExtendedSnapLineResult> Results { get; } = new List<ExtendedSnapLineResult>();

    public Point3D SnappedPoint { get; set; }

    public Point2D InputPoint { get; set; }

    public SnapToPointResult SnapToPointResult { get; set; }
  }
}
