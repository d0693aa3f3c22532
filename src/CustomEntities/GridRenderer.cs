/*
 * Draws the grid overlay by handing geometry and entity work to a GridRenderHelper built from the
 * grid render state. It also records one segment per model grid line in the editor context's
 * GridSegments map. DrawGrid first chooses between creating dimension grids and a normal update,
 * then rebuilds that map, while BeginRender rebuilds the map without the choice. The grid's
 * bounding boxes are exposed as properties, and DimensionBoundingBox can be read through
 * EditorMessage.
 */
namespace CustomEntities
{
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using App.Diagrams;
    using EditorSupport;
    using PointComparison;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Wall.Core.Rendering;
    using MeldaZa.Products.Wall.Model.Entities;
    using MeldaZa.Products.Wall.Viewports.Rendering;

    /// <summary>
    /// Provides rendering functionalities for the grid overlay.
    /// </summary>
    internal sealed class GridRenderer : BaseRenderer, EditorMessage
    {
        /// <summary>
        /// Owns the grid bounds, the validity flag and the rendered entities; every grid property
        /// and operation in this class is forwarded to it.
        /// </summary>
        private readonly GridRenderHelper gridRenderHelper;

        public GridRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, RenderContext2 gridState)
            : base(projectContext, editorContext, null)
        {
            this.gridRenderHelper = new GridRenderHelper(gridState);
        }

        protected double MinX => this.gridRenderHelper.MinX;
        protected double MinY => this.gridRenderHelper.MinY;
        protected double MaxX => this.gridRenderHelper.MaxX;
        protected double MaxY => this.gridRenderHelper.MaxY;
        public BoundingBoxData GridBox => this.gridRenderHelper.GridBox;
        public BoundingBoxData SmartGridBox => this.gridRenderHelper.SmartGridBox;
        /// <summary>
        /// The dimension box is the smart grid box, so anything scaled by DimensionBoundingBox
        /// follows the smart grid bounds rather than GridBox.
        /// </summary>
        public BoundingBoxData DimensionBoundingBox => SmartGridBox;
        public BoundingBoxData VirtualGridBox => this.gridRenderHelper.VirtualGridBox;
        public bool Valid => this.gridRenderHelper.Valid;

        public void RefreshGrid()
        {
            // Grid line selection is applied to the editor context before the helper is told that
            // the render was refreshed.
            GridSelectionHelper.SelectGridLines(this.gridRenderHelper.Context, this.EditorContext);
            this.gridRenderHelper.OnRenderRefreshed();
        }

        public void BeginRender() => this.RenderGridLines();

        public void DrawGrid()
        {
            // When diagrams are shown and the selected diagram is one to skip, dimension grids are
            // created in place of the regular update; a selected item that is not a
            // DiagramTreeItem reaches ShouldSkipDiagram as null.
            if (this.Options.ShowDiagrams && this.EditorContext.Diagrams.SelectedItem != null &&
                DiagramHelpers.ShouldSkipDiagram(this.ProjectContext, this.EditorContext.Diagrams.SelectedItem as MeldaZa.Products.Wall.Editor.Results.Diagrams.DiagramTreeItem))
            {
                this.gridRenderHelper.CreateDimensionGrids();
            }
            else
            {
                this.gridRenderHelper.UpdateRendering();
            }

            this.RenderGridLines();
        }

        /// <summary>
        /// Clears the grid.
        /// </summary>
        public void ClearGrid()
        {
            this.EditorContext.GridSegments.Clear();
            this.gridRenderHelper.ClearRenderEntities();
        }

        /// <summary>
        /// Renders the given grid line.
        /// </summary>
        /// <returns >added GridLineSegment</returns>
        public GridLineSegment GetSegment(IGridLine line)
        {
            return this.gridRenderHelper.GetGridLineSegment(line);
        }

        public void ResetGrid()
        {
            // Handled wholly by the helper, so unlike ClearGrid it leaves the editor's segment map
            // untouched.
            this.gridRenderHelper.ResetGrid();
        }

        private void RenderGridLines()
        {
            // The bounding box is computed before any segment is built; the map is then emptied
            // and refilled with one entry per model grid line, keyed by that line, so lines no
            // longer in the model drop out of the map.
            this.gridRenderHelper.CalculateGridBoundingBox();
            this.EditorContext.GridSegments.Clear();
            foreach (GridLineModel gridLine in this.Model.GridLines)
            {
                this.EditorContext.GridSegments[gridLine] = this.GetSegment(gridLine);
            }
        }
    }
}
