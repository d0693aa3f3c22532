using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering;

namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    /// <summary>
    /// The grid of the model viewports: its boxes and the rendering of its lines (implemented by
    /// CustomEntities.GridRenderer for one viewport and App.Rendering.GridForwarder for all).
    /// </summary>
    internal interface EditorMessage
    {
        BoundingBoxData GridBox { get; }

        BoundingBoxData VirtualGridBox { get; }

        BoundingBoxData SmartGridBox { get; }

        BoundingBoxData DimensionBoundingBox { get; }

        /// <summary>Syncs the grid line selection and prepares the grid for rendering.</summary>
        void RefreshGrid();

        /// <summary>Renders the grid lines and rebuilds the grid line segments.</summary>
        void BeginRender();

        /// <summary>Draws the grid.</summary>
        void DrawGrid();

        /// <summary>Removes the grid.</summary>
        void ClearGrid();

        /// <summary>Renders one grid line and returns its segment.</summary>
        GridLineSegment GetSegment(IGridLine line);

        /// <summary>Draws the grid again after its lines changed.</summary>
        void ResetGrid();
    }
}
