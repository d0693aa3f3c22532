using System;
using App.Diagrams;
using Helpers;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.Products.Wall.Model;

namespace CustomEntities
{
    /// <summary>
    ///     Grid sizing and selection helper class.
    /// </summary>
    internal static class GridSelectionHelper
    {
        /// <summary>
        ///     Gets the larger side of the box enclosing both the grid and the model.
        /// </summary>
        /// <param name="gridBoundingBox">The grid bounding box.</param>
        /// <param name="model">The wall model.</param>
        /// <returns>The bounding size.</returns>
        public static double GetBoundingSize(BoundingBoxData gridBoundingBox, WallModel model)
        {
            // Both arguments are checked here, before any bounding box is read.
            if (gridBoundingBox == null)
            {
                throw new ArgumentNullException(nameof(gridBoundingBox));
            }

            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // A model with no geometry falls back to the grid box, so the union is just the grid.
            BoundingBoxData modelBoundingBox = WallModelHelper.HasAnyGeometry(model)
                ? model.BoundingBox.ToBoundingBoxData()
                : gridBoundingBox;
            BoundingBoxData combinedBoundingBox = BoundingBoxHelper.Union(gridBoundingBox, modelBoundingBox);
            // Takes the larger side of the union. For example, a 12 x 8 grid with a 15 x 5 model
            // gives a 15 x 8 union, so the size is 15.
            double size = Math.Max(combinedBoundingBox.Width, combinedBoundingBox.Height);
            return size;
        }

        /// <summary>
        ///     Copies the selected grid lines of the editor into the render context.
        /// </summary>
        /// <param name="renderContext">The render context.</param>
        /// <param name="editorContext">The editor context.</param>
        public static void SelectGridLines(RenderContext2 renderContext, EditorContext2 editorContext)
        {
            // The render list is cleared first, so it ends up with exactly the editor's current
            // selection and no duplicates.
            renderContext.WallRenderData.SelectedGridLines.Clear();
            CollectionExtensions2.AddRange<IGridLine>(renderContext.WallRenderData.SelectedGridLines,
                editorContext.Selection.Grid.SelectedObjects);
            // The whole render selection is replaced from the editor selection, not only the grid
            // lines.
            renderContext.Selection = editorContext.Selection.GetSelectionIndices();
        }
    }
}
