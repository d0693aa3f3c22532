/*
 * Merges selected solid and opening polygons using NetTopologySuite. TryMerge copies the inputs,
 * and ProcessIntersections snaps every pair of shapes to each other, then narrows the solid and
 * opening lists to the shapes that overlap something. TryMerge then unions the solids and cuts the
 * openings out of them, or unions the openings alone when no solid remains. Shapes that take no
 * part are returned separately when they carry user data. Failures end as a MergeResult with a
 * message, and exceptions thrown by the merge steps are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Logging2;
using NetTopologySuite.Geometries;
using Runtime.Utilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using static MeldaZa.CoreAssets.Localizer.Strings;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.Helpers
{
  using Geometry = NetTopologySuite.Geometries.Geometry;

  public sealed class ShapesMergeHelper
  {
    /// <summary>
    /// Copies are taken in the constructor, so the caller's lists are not rewritten by the snapping
    /// and filtering done during a merge.
    /// </summary>
    private readonly List<Geometry> selectedSolids;
    private readonly List<Geometry> selectedOpenings;

    public ShapesMergeHelper(IList<Geometry> solids, List<Geometry> openings)
    {
      selectedSolids = solids.ToList();
      selectedOpenings = openings.ToList();
    }

    /// <summary>
    /// Merges all intersected shapes to make new shapes
    /// </summary>
    public bool TryMerge(out MergeResult result)
    {
      List<Geometry> newSolids = new();
      IList<Geometry> mergedShapes = null;
      // List of selected openings
      List<Geometry> openings = new();
      List<Geometry> nonIntersectedShapes = new();
      bool doNotChangeTool = false;

      try
      {
        newSolids.AddRange(selectedSolids);
        openings.AddRange(selectedOpenings);
        // The combined list is the set of shapes to test pairwise. newSolids and openings are
        // rewritten in place with the snapped versions, then cut down to the shapes that take part
        // in the merge.
        if (!ProcessIntersections(newSolids.Union(openings).ToList(), newSolids, openings,
              nonIntersectedShapes))
        {
          result = new MergeResult(new List<Geometry>(), new List<Geometry>(), false, true, 
            $"{StringMergeFailed.FormatTitle()}\n{StringThereWasNothingToMerge}");
          return false;
        }

        if (newSolids.Any())
        {
          Geometry mergedObject = NtsGeometryHelper.Union(newSolids);
          if (openings.Any())
          {
            mergedObject = NtsGeometryHelper.Cut(new TokenCancellationSignal(CancellationToken.None), openings, mergedObject);
          }

          // If the cut removes everything, leaves an invalid geometry, or leaves an area at or
          // below MinArea, the result is an empty shape list rather than a failure, so the merge
          // still reports success.
          if (mergedObject != null && mergedObject.IsValid && mergedObject.Area > NtsGeometryHelper.MinArea)
          {
            mergedObject = GeometrySimplifier.RemoveCollinearVertices(mergedObject, 0.001);
            mergedShapes = new List<Geometry>();
            mergedShapes.AddRange(mergedObject.ExtractPolygons().Select(x => (Geometry)x).ToList());
          }
          else
          {
            mergedShapes = new List<Geometry>();
          }
        }
        else if (openings.Any()) // Special case: merging together only openings
        {
          // Only openings overlap here, so they are unioned into one larger opening. The union is
          // rejected if it encloses holes, and doNotChangeTool is set only in this case.
          Geometry mergedObject = NtsGeometryHelper.Union(openings);

          mergedObject = GeometrySimplifier.RemoveCollinearVertices(mergedObject, 0.001);

          if (NtsGeometryHelper.HasHoles(mergedObject))
          {
            result = new MergeResult($"{StringMergeFailed.FormatTitle()}\n{StringCannotMergeOpeningsWithHoles}");
            return false;
          }

          doNotChangeTool = true;
          mergedShapes = new List<Geometry>();
          mergedShapes.AddRange(mergedObject.ExtractPolygons().Select(x => (Geometry)x).ToList());
        }
      }
      catch (Exception ex)
      {
        result = new MergeResult($"{StringMergeFailed.FormatTitle()}\n{StringUnexpectedError.FormatPrefix(true)}{ex.Message}");
        LogService.LogError2(ex);
        return false;
      }

      // Null means ProcessIntersections found overlaps but neither list had shapes left, so
      // neither branch ran.
      if (mergedShapes == null)
      {
        result = new MergeResult($"{StringMergeFailed.FormatTitle()}\n{StringThereWasNothingToMerge}");
        return false;
      }

      if (HasSolidsInsideOpenings(mergedShapes))
      {
        result = new MergeResult($"{StringMergeFailed.FormatTitle()}\n{StringSolidsInsideOpeningsAreNotSupported}");
        return false;
      }

      result = new MergeResult(mergedShapes, nonIntersectedShapes, doNotChangeTool, true, StringMergeSuccessful);
      return true;
    }
    /// <summary>
    /// Swaps original for replacement only when original is already in the set, so shapes that were
    /// never recorded are not added.
    /// </summary>
    private static void Replace(HashSet<Geometry> geometries, Geometry original, Geometry replacement)
    {
      if (geometries.Contains(original))
      {
        geometries.Remove(original);
        geometries.Add(replacement);
      }
    }
    /// <summary>
    /// Keeps the solid-to-openings map pointing at the newest snapped instances. A matching key is
    /// moved, with its list, to the replacement, and every occurrence of original inside any list
    /// is overwritten.
    /// </summary>
    private static void Replace(IDictionary<Geometry, List<Geometry>> geometries, Geometry original,
      Geometry replacement)
    {
      // Replacing Key
      if (geometries.ContainsKey(original))
      {
        List<Geometry> value = geometries[original];
        geometries.Remove(original);
        geometries[replacement] = value;
      }

      // Replacing values
      foreach (KeyValuePair<Geometry, List<Geometry>> item in geometries)
      {
        for (int j = 0; j < item.Value.Count; j++)
        {
          if (item.Value[j] != original)
          {
            continue;
          }

          item.Value[j] = replacement;
        }
      }
    }
    /// <summary>
    /// We should process only overlapping openings and solids, which do not create a doughnut. However vertices intersecting of line outside of doughnut center
    /// should also be snapped to outer vertices of the doghnut. (-> we should snap outer lines
    /// to the doughnut outer lines.)
    /// </summary>
    private bool ShouldProcessOverlappingSolidAndOpening(Geometry solid, Geometry opening)
    {
      // An opening that is not wholly inside the solid takes the normal merge path.
      if (!solid.Contains(opening))
      {
        return true;
      }

      IList<Polygon> solidWithOpening = solid.Difference(opening).ExtractPolygons();
      // When the difference is one polygon with one valid hole, its shell and its hole are rebuilt
      // as separate polygons and compared with the normalized inputs. The method returns false
      // only when both match, meaning the opening sits inside the solid as a plain doughnut. Any
      // other outcome returns true.
      if (solidWithOpening.Count == 1 && solidWithOpening[0].Holes.Length == 1 &&
          solidWithOpening[0].Holes[0].IsValid)
      {
        Geometry newSolid =
          new Polygon(new LinearRing(solidWithOpening[0].Shell.Coordinates)).Normalized() as Geometry;
        Geometry newOpening = new Polygon(solidWithOpening[0].Holes[0]).Normalized();
        return !solid.Normalized().Equals(newSolid) || !opening.Normalized().Equals(newOpening);
      }

      return true;
    }
    /// <summary>
    /// Tests each pair of shapes once, using j &gt; i. Each pair is first snapped together by
    /// ReduceAndSnap, and the new instances replace the old ones in every list, set and map, so
    /// later pairs and lookups find them. Pairs that overlap by more than a point, or lie within
    /// CoordinateSnap of each other, go into geometriesToAdd, and the method returns whether any
    /// did.
    /// </summary>
    private bool ProcessIntersections(IList<Geometry> geometries, IList<Geometry> solids, IList<Geometry> openings,
      List<Geometry> nonIntersectedShapes)
    {
      HashSet<Geometry> geometriesToAdd = new();
      // Source shape => List of openings
      Dictionary<Geometry, List<Geometry>> openingsToAdd = new();
      // Exploding all polygons to find intersections
      for (int i = 0; i < geometries.Count; i++)
      {
        Geometry geometry = geometries[i];
        // Tracks the instance of geometry i currently held in the collections. It is refreshed
        // after every pair, including the skipped ones, because ReduceAndSnap may return a new
        // instance and the next ReplaceValue must find the current one.
        Geometry clonedGeometry1 = geometry;
        for (int j = i + 1; j < geometries.Count; j++)
        {
          Geometry polygon = geometries[j];
          Geometry clonedPolygon = polygon;
          NtsGeometryHelper.ReduceAndSnap(ref geometry, ref polygon);
          geometries.ReplaceValue(clonedGeometry1, geometry, false);
          geometries.ReplaceValue(clonedPolygon, polygon, true);
          solids.ReplaceValue(clonedGeometry1, geometry, false);
          solids.ReplaceValue(clonedPolygon, polygon, true);
          openings.ReplaceValue(clonedGeometry1, geometry, false);
          openings.ReplaceValue(clonedPolygon, polygon, true);
          // Replacing only reduced items, not the initial one
          Replace(geometriesToAdd, clonedGeometry1, geometry);
          Replace(geometriesToAdd, clonedPolygon, polygon);
          Replace(openingsToAdd, clonedGeometry1, geometry);
          Replace(openingsToAdd, clonedPolygon, polygon);
          bool intersects;
          // intersects is assigned inline so the checks below can reuse it. A pair that is only
          // within CoordinateSnap falls past both checks and is still treated as a merge
          // candidate.
          if ((intersects = geometry.Intersects(polygon)) || geometry.Touches(polygon) ||
              geometry.Distance(polygon) <= NtsGeometryHelper.CoordinateSnap)
          {
            // All of this necessary to understand whether we intersect opening with a solid
            if (intersects && (solids.Contains(geometry) && openings.Contains(polygon) ||
                               solids.Contains(polygon) && openings.Contains(geometry)))
            {
              Geometry solid = solids.Contains(geometry) ? geometry : polygon;
              Geometry opening = openings.Contains(polygon) ? polygon : geometry;
              // A solid with an opening wholly inside it is not merged here. The pair is recorded
              // so the opening can be cut from the solid later, if that solid ends up in the
              // merge.
              if (!ShouldProcessOverlappingSolidAndOpening(solid, opening))
              {
                // Savining initial solid and opening in order to calculate doughnurt later
                openingsToAdd.AddToList(solid, opening);
                clonedGeometry1 = geometry;
                continue;
              }
            }

            if (intersects && geometry.Intersection(polygon) is Point)
            {
              // Polygons intersect by vertex, no need to union
              // Intersecting a solid with an opening will also be treated as a vertex intersection, unless it is handled separately
              clonedGeometry1 = geometry;
              continue;
            }

            geometriesToAdd.Remove(clonedGeometry1);
            geometriesToAdd.Remove(clonedPolygon);
            geometriesToAdd.Add(geometry);
            geometriesToAdd.Add(polygon);
          }

          clonedGeometry1 = geometry;
        }
      }

      // Solids and openings are narrowed to shapes that were paired. Every other shape goes to
      // nonIntersectedShapes, but only when its UserData is set.
      HashSet<Geometry> intersectedSolids = solids.Intersect(geometriesToAdd).ToHashSet();
      HashSet<Geometry> intersectedOpenings = openings.Intersect(geometriesToAdd).ToHashSet();
      solids.Clear();
      solids.AddRange(intersectedSolids);
      openings.Clear();
      openings.AddRange(intersectedOpenings);
      nonIntersectedShapes.AddRange(geometries.Except(intersectedOpenings).Except(intersectedSolids)
        .Where(i => i.UserData != null));
      // Adding / Updating Openings
      if (geometriesToAdd.Any())
      {
        foreach (KeyValuePair<Geometry, List<Geometry>> item in openingsToAdd)
        {
          // If the doughnut's solid is merged, its enclosed openings join the openings to cut and
          // leave the untouched list. Otherwise, when one of those openings merged with something
          // else, the solid itself is added to the solids.
          if (geometriesToAdd.Contains(item.Key))
          {
            nonIntersectedShapes.Remove(item.Key);
            nonIntersectedShapes.RemoveItems(item.Value);
            openings.AddRange(item.Value);
          }
          else if (item.Value.Any(opening => intersectedOpenings.Contains(opening)))
          {
            // Solid intersects openings, but not by an edge, we need to add them manually
            solids.Add(item.Key);
            nonIntersectedShapes.Remove(item.Key);
          }
        }
      }

      return geometriesToAdd.Any();
    }

    /// <summary>
    /// Check if there are solids inside openings - such cases are not supported because the
    /// general algorithm produces wrong results.
    /// </summary>
    private bool HasSolidsInsideOpenings(IList<Geometry> polygons)
    {
      foreach (Geometry polygon in polygons)
      {
        if (polygon is not Polygon polygonItself)
        {
          continue;
        }

        // Each hole of a result polygon is turned into a polygon. If any other result polygon lies
        // inside one of these, a solid sits within an opening and the method returns true.
        List<Polygon> holes = polygonItself.Holes.Select(x => new Polygon(x)).ToList();
        // Check if these are holes real and not merged by the algorithm
        if (polygons.Where(testedPolygon => testedPolygon != polygon)
            .Any(testedPolygon => holes.Any(x => x.Contains(testedPolygon))))
        {
          return true;
        }
      }

      return false;
    }
  }
}
