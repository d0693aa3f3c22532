using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// Intersection points of extended lines whose types are all in Types, with the lines through each.
  /// </summary>
  public sealed class ExtendedSnapLinesIntersections
  {
    public ExtendedSnapLinesIntersections(int typesCount, IEnumerable<int> enabledTypes)
    {
      Types = new SnapItemTypesContainer(typesCount);
      foreach (int type in enabledTypes)
      {
        Types.Enable(type);
      }
    }

    public SnapItemTypesContainer Types { get; }

    public Dictionary<Point3D, List<ExtendedSnapLineIntersection>> Intersections { get; } =
      new Dictionary<Point3D, List<ExtendedSnapLineIntersection>>();

    /// <summary>
    /// The keys of Intersections, sorted by EyeshotSnappingProviderBase.PointComparer.
    /// </summary>
    public List<Point3D> Points { get; } = new List<Point3D>();

    public void Clear()
    {
      Intersections.Clear();
      Points.Clear();
    }

    /// <summary>
    /// Every line entry of every point.
    /// </summary>
    public List<ExtendedSnapLineIntersection> Flatten()
    {
      return Intersections.Values.SelectMany(q => q).ToList();
    }

    /// <summary>
    /// Refills this set from the entries of a wider set: a point is kept when at least two different
    /// lines of enabled types still pass through it.
    /// </summary>
    public void ExtractFrom(IEnumerable<ExtendedSnapLineIntersection> flat)
    {
      Clear();

      foreach (IGrouping<Point3D, ExtendedSnapLineIntersection> group in flat.Where(q => Types.IsEnabled(q.Line.Type))
                 .GroupBy(q => q.SnappedPoint))
      {
        List<ExtendedSnapLineIntersection> lines = group.ToList();
        ExtendedSnapLineData first = lines[0].Line;
        if (lines.All(q => IsSameGeometricLine(q.Line, first)))
        {
          continue;
        }

        Intersections[group.Key] = lines;
        Points.Add(group.Key);
      }

      ExtendedLineSnappingHelper.Sort(Points);
    }

    private static bool IsSameGeometricLine(ExtendedSnapLineData a, ExtendedSnapLineData b)
    {
      return ExtendedSnapLineData.CompareCoordinate(a.DirectionX, b.DirectionX) == 0 &&
             ExtendedSnapLineData.CompareCoordinate(a.DirectionY, b.DirectionY) == 0 &&
             ExtendedSnapLineData.CompareCoordinate(a.Offset, b.Offset) == 0;
    }
  }
}
