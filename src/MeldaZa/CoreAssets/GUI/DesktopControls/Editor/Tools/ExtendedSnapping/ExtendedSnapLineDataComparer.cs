using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// Orders extended lines geometrically (see ExtendedSnapLineData.CompareTo) or by their points.
  /// </summary>
  public sealed class ExtendedSnapLineDataComparer : IComparer<ExtendedSnapLineData>
  {
    public static readonly ExtendedSnapLineDataComparer Instance = new ExtendedSnapLineDataComparer();

    private ExtendedSnapLineDataComparer()
    {
    }

    public int Compare(ExtendedSnapLineData x, ExtendedSnapLineData y)
    {
      if (ReferenceEquals(x, y))
      {
        return 0;
      }

      return x == null ? -1 : x.CompareTo(y);
    }

    /// <summary>
    /// Orders by the defining point, then by the line itself.
    /// </summary>
    public int CompareByPoints(ExtendedSnapLineData x, ExtendedSnapLineData y)
    {
      if (ReferenceEquals(x, y))
      {
        return 0;
      }

      if (x == null)
      {
        return -1;
      }

      if (y == null)
      {
        return 1;
      }

      int result = EyeshotSnappingProviderBase.PointComparer.Compare(x.Point, y.Point);
      return result != 0 ? result : x.CompareTo(y);
    }
  }
}
