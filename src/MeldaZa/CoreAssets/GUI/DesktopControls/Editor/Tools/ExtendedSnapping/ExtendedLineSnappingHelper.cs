/*
 * Builds the snap-line data used for extended snapping. Clean removes duplicate lines from a list.
 * UpdateIntersections intersects two line lists pair by pair, keeps only points inside the working
 * area, and groups the intersection records under each point. The shared intersections object is
 * cleared at the start of each call, so every call rebuilds it from scratch.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  public static class ExtendedLineSnappingHelper
  {
    public static void Clean(this List<ExtendedSnapLineData> lines)
    {
      if (lines == null)
      {
        throw new ArgumentNullException(nameof(lines));
      }

      // Duplicates are removed under two different orderings, because lines that compare equal may
      // not sit next to each other in one ordering but do in the other. The final sort leaves the
      // list ordered by points.
      lines.Sort(ExtendedSnapLineDataComparer.Instance.CompareByPoints);
      lines.RemoveConsecutiveDuplicates((line1, line2) => line1.CompareTo(line2) == 0);
      lines.Sort(ExtendedSnapLineDataComparer.Instance);
      lines.RemoveConsecutiveDuplicates((line1, line2) => line1.CompareTo(line2) == 0);
      lines.Sort(ExtendedSnapLineDataComparer.Instance.CompareByPoints);
    }

    public static void UpdateIntersections(ExtendedSnapLinesIntersections intersections,
      IList<ExtendedSnapLineData> lines1, IList<ExtendedSnapLineData> lines2,
      EyeshotBoundingBoxDataLight workingArea)
    {
      void ProcessIntersection(ExtendedSnapLineIntersection lineIntersection,
        ExtendedSnapLineIntersection lineIntersection2)
      {
        Point3D snappedPoint = lineIntersection.SnappedPoint;
        // The point is cast to 2D for the working-area test, so its Z coordinate plays no part in
        // it.
        if (!workingArea.IsInside((Point2D)snappedPoint))
        {
          return;
        }

        // Records are grouped by exact dictionary key, and a point seen for the first time is also
        // appended to Points.
        List<ExtendedSnapLineIntersection> lines = intersections.Intersections.GetValueOr(snappedPoint, null);
        if (lines == null)
        {
          lines = [];
          intersections.Intersections[snappedPoint] = lines;
          intersections.Points.Add(snappedPoint);
        }

        // Adding both lines, repeated items will be removed later
        lines.Add(lineIntersection);
        lines.Add(lineIntersection2);
      }

      if (intersections == null)
      {
        throw new ArgumentNullException(nameof(intersections));
      }

      if (lines1 == null)
      {
        throw new ArgumentNullException(nameof(lines1));
      }

      if (lines2 == null)
      {
        throw new ArgumentNullException(nameof(lines2));
      }

      intersections.Clear();
      // When both arguments are the same list, the inner loop starts after i, so no line is
      // intersected with itself and each pair is tested only once.
      bool isTheSameSnappedList = lines1 == lines2;
      for (int i = 0; i < lines1.Count; i++)
      {
        ExtendedSnapLineData line1 = lines1[i];

        for (int j = isTheSameSnappedList ? i + 1 : 0; j < lines2.Count; j++)
        {
          ExtendedSnapLineData line2 = lines2[j];

          if (!line1.GetIntersections(line2, out ExtendedSnapLineIntersection lineIntersection,
                out ExtendedSnapLineIntersection lineIntersection2))
          {
            continue;
          }

          ProcessIntersection(lineIntersection, lineIntersection2);
        }
      }

      Sort(intersections.Points);

      // Removing duplicates, if there are more than 4 lines we need to do that
      foreach (KeyValuePair<Point3D, List<ExtendedSnapLineIntersection>> pair in intersections.Intersections)
      {
        // Each accepted pair adds two records, so a count above 4 means at least three pairs met
        // at this point. Smaller groups are left unsorted.
        if (pair.Value.Count > 4)
        {
          pair.Value.Sort();
          pair.Value.RemoveConsecutiveDuplicates((l1, l2) => l1.IsEqual(l2));
        }
      }
    }

    public static void Sort(List<Point3D> points)
    {
      // Sorting first places equal points side by side so the exact-equality pass can drop the
      // repeats.
      points.Sort(EyeshotSnappingProviderBase.PointComparer);
      points.RemoveConsecutiveDuplicates((a, b) => a == b);
    }

    public static void Sort(List<Point2D> points)
    {
      points.Sort(EyeshotSnappingProviderBase.PointComparer);
      points.RemoveConsecutiveDuplicates((a, b) => a == b);
    }
  }
}
