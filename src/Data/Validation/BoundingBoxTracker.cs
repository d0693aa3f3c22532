/*
 * Caches the bounds of a wall model's nodes, linear objects and shapes, recomputing them only in
 * the constructor and in RefreshBoundingBox, which then raises BoundingBoxChanged.
 */
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.Products.Wall.Model;

#nullable enable
namespace Data.Validation
{
  internal sealed class BoundingBoxTracker
  {
    private BoundingBoxData boundingBox;
    private readonly WallModel wallModel;
    public event EventHandler BoundingBoxChanged;

    public BoundingBoxTracker(WallModel model)
    {
      wallModel = model != null ? model : throw new ArgumentNullException(nameof (model));
      // Computed up front so ToBoundingBoxData works before any refresh.
      boundingBox = ComputeBoundingBox();
    }

    public void RefreshBoundingBox()
    {
      boundingBox = ComputeBoundingBox();
      // Raised after the field is replaced, so handlers calling ToBoundingBoxData get the new
      // bounds.
      this.BoundingBoxChanged?.Invoke((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// Each call builds a new BoundingBoxData from the cached value's BoundingBoxDataLight form.
    /// </summary>
    public BoundingBoxData ToBoundingBoxData() => new BoundingBoxData((BoundingBoxDataLight) this.boundingBox);

    private BoundingBoxData ComputeBoundingBox() => BoundingBoxHelper.ComputeBounds(wallModel.Nodes, wallModel.LinearObjects, wallModel.Shapes);
  }
}
