using MeldaZa.Products.Wall.Viewports.Rendering;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    /// <summary>
    ///     Forwards grid rendering to all editor viewports.
    /// </summary>
    internal sealed class GridForwarder : EditorMessage
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GridForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public GridForwarder(ViewportsManager viewports)
        {
            // The getters read from the active viewport only, while the commands below reach every
            // viewport.
            this._viewports = viewports;
        }

        /// <summary>
        ///     Gets the grid box of the active viewport.
        /// </summary>
        public BoundingBoxData GridBox => this._viewports.ActiveEditorViewport.Renderer.Grid.GridBox;

        /// <summary>
        ///     Gets the virtual grid box of the active viewport.
        /// </summary>
        public BoundingBoxData VirtualGridBox => this._viewports.ActiveEditorViewport.Renderer.Grid.VirtualGridBox;

        /// <summary>
        ///     Gets the smart grid box of the active viewport.
        /// </summary>
        public BoundingBoxData SmartGridBox => this._viewports.ActiveEditorViewport.Renderer.Grid.SmartGridBox;

        /// <summary>
        ///     Gets the dimension bounding box of the active viewport.
        /// </summary>
        public BoundingBoxData DimensionBoundingBox =>
            this._viewports.ActiveEditorViewport.Renderer.Grid.DimensionBoundingBox;

        /// <summary>
        ///     Renders the grid in all viewports.
        /// </summary>
        public void BeginRender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Forwards rendering to each viewport's grid.
                viewport.Renderer.Grid.BeginRender();
            }
        }

        /// <summary>
        ///     Removes the grid from all viewports.
        /// </summary>
        public void ClearGrid()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Removes the grid from every open editor viewport.
                viewport.Renderer.Grid.ClearGrid();
            }
        }

        /// <summary>
        ///     Gets the segment of a grid line in the active viewport.
        /// </summary>
        /// <param name="gridLine">The grid line.</param>
        /// <returns>The grid line segment.</returns>
        public GridLineSegment GetSegment(IGridLine gridLine)
        {
            // Only the active viewport is asked, so segments can differ between viewports.
            return this._viewports.ActiveEditorViewport.Renderer.Grid.GetSegment(gridLine);
        }

        /// <summary>
        ///     Rebuilds the grid in all viewports.
        /// </summary>
        public void ResetGrid()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Rebuilds the grid in each viewport.
                viewport.Renderer.Grid.ResetGrid();
            }
        }

        /// <summary>
        ///     Refreshes the grid in all viewports.
        /// </summary>
        public void RefreshGrid()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Refreshes the grid in each viewport.
                viewport.Renderer.Grid.RefreshGrid();
            }
        }

        /// <summary>
        ///     Redraws the grid in all viewports.
        /// </summary>
        public void DrawGrid()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Redraws the grid in each viewport.
                viewport.Renderer.Grid.DrawGrid();
            }
        }
    }
}
