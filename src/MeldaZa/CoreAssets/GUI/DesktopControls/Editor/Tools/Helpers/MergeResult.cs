using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.Helpers
{
  using Geometry = NetTopologySuite.Geometries.Geometry;

  /// <summary>
  /// The outcome of merging plates: the merged outlines, the selected shapes that met nothing, and
  /// the message to show.
  /// </summary>
  public sealed class MergeResult
  {
    /// <summary>
    /// A failed merge with the reason.
    /// </summary>
    public MergeResult(string message)
      : this(new List<Geometry>(), new List<Geometry>(), false, false, message)
    {
    }

    public MergeResult(IEnumerable<Geometry> polygons, IEnumerable<Geometry> unchanged, bool onlyHasOpenings, bool mergeSuccessful, string message)
    {
      Polygons = new List<Geometry>(polygons ?? new List<Geometry>());
      Unchanged = new List<Geometry>(unchanged ?? new List<Geometry>());
      OnlyHasOpenings = onlyHasOpenings;
      MergeSuccessful = mergeSuccessful;
      Message = message;
    }

    public List<Geometry> Polygons { get; }

    public List<Geometry> Unchanged { get; }

    /// <summary>
    /// Set when only openings were merged; the caller then keeps the current tool and adds the
    /// results as openings.
    /// </summary>
    public bool OnlyHasOpenings { get; }

    public bool MergeSuccessful { get; }

    public string Message { get; }
  }
}
