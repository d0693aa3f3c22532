/*
 * Connects the wall rendering context to a GridGeometryRenderer through one GridRendererSharedData
 * instance, which the constructor creates and passes to the renderer. Every public method first
 * calls UpdateSharedData to copy the context's current state into that instance, and only then
 * calls the renderer. These values include the model box, existing segments, selection, units,
 * line settings, model info, options and editor. After a render, the segments now held in shared
 * data are copied back into the context's GridLinesSegments as GridLineSegment objects keyed by
 * IGridLine. Data therefore runs from the context through the shared data and renderer and back to
 * the context.
 */
using System.Linq;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Renderer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class GridRenderHelper : RenderHelperBase
    {
        #region Fields

        private readonly GridGeometryRenderer _gridRenderer;
        private readonly GridRendererSharedData _gridRendererSharedData;

        #endregion
        #region Ctors

        public GridRenderHelper(RenderContext2 context) : base(context)
        {
            // Layer names, style, font, grid Z and selection colour are set only here, while
            // UpdateSharedData overwrites the other shared fields on every call.
            var rendererSharedEyeshotEditorData = new GridRendererSharedEyeshotEditorData
            {
                GridLayer = LayerNames.GridLayer,
                GridLabelAndDimensionStyle = LayerNames.GridLabelAndDimensionStyle,
                DimensionsLayer = LayerNames.DimensionsLayer,
                GridLabelsLayer = LayerNames.GridLabelsLayer,
                TotalDimensionsLayer = LayerNames.TotalDimensionsLayer,

                DefaultFontName = DrawingConstants.DefaultFontName,
                GridZ = DrawingConstants.ZeroValue,
                SelectionColor = DrawingConstants.SelectionColor,
            };

            _gridRendererSharedData = new GridRendererSharedData(rendererSharedEyeshotEditorData);
            _gridRenderer = new GridGeometryRenderer(_gridRendererSharedData);
        }

        #endregion

        #region Public Properties

        public static double DefaultGridStart => GridGeometryRenderer.DefaultGridStart;
        public static double DefaultGridEnd => GridGeometryRenderer.DefaultGridEnd;
        public double MinX => _gridRenderer.MinX;
        public double MinY => _gridRenderer.MinY;
        public double MaxX => _gridRenderer.MaxX;
        public double MaxY => _gridRenderer.MaxY;
        public BoundingBoxData GridBox => _gridRenderer.GridBox;
        public BoundingBoxData SmartGridBox => _gridRenderer.SmartGridBox;
        /// <summary>
        /// The dimension box is the same object as the smart grid box.
        /// </summary>
        public BoundingBoxData DimensionBoundingBox => SmartGridBox;
        public BoundingBoxData VirtualGridBox => _gridRenderer.VirtualGridBox;
        public bool Valid => _gridRenderer.Valid;

        #endregion
        #region Public Methods

        /// <summary>
        /// The shared data is refreshed before the base refresh runs, and the renderer's selection
        /// is invalidated only after that.
        /// </summary>
        public override void OnRenderRefreshed()
        {
            UpdateSharedData();
            base.OnRenderRefreshed();

            _gridRenderer.InvalidateSelection();
        }

        public override void UpdateRendering()
        {
            UpdateSharedData();
            // Rendering reads the render data's grid lines, while CalculateGridBoundingBox and
            // CreateDimensionGrids read the model's. Each element is cast, which throws
            // InvalidCastException if one does not implement IGridRendererRenderData.
            var gridLines = Context.WallRenderData.GridLines
                .Select(e=> (IGridRendererRenderData)e).ToList();

            _gridRenderer.Render(gridLines, Context.WallRenderData.HideGrid, true);
            
            // Without this step, the context would keep the segments it had before this render.
            UpdateGridLineSegmentsForWallModelRenderAux();
        }

        /// <summary>
        /// Clears the renderer's segments, then the context's segments, then all renderer entities.
        /// </summary>
        public void ResetGrid()
        {
            UpdateSharedData();
            _gridRenderer.ClearGridSegments();
            Context.WallRenderData.GridLinesSegments.Clear();
            _gridRenderer.ClearAll();
        }

        public GridLineSegment GetGridLineSegment(IGridLine gridLine)
        {
            UpdateSharedData();
            
            // The segment's GridLine is cast to IGridLine, so a grid line object of another type
            // throws InvalidCastException.
            var gridSegment = _gridRenderer.GetGridSegment(gridLine);
            return new GridLineSegment(gridSegment)
            {
                GridLine = (IGridLine)gridSegment.GridLine,
            };
        }

        public void CalculateGridBoundingBox()
        {
            UpdateSharedData();

            var gridLines = Context.Model.GridLines.ToList()
                .Select(e => (IGridRendererRenderData)e).ToList();

            _gridRenderer.CalculateBoundingBox(gridLines);
        }

        public override void ClearRenderEntities()
        {
            UpdateSharedData();

            _gridRenderer.ClearAll();
        }

        public void CreateDimensionGrids()
        {
            UpdateSharedData();

            var gridLines = Context.Model.GridLines.ToList()
                .Select(e => (IGridRendererRenderData)e).ToList();

            _gridRenderer.CreateGridsForDimensions(gridLines, true);
        }
        #endregion
        #region Auxiliary Methods

        private void UpdateGridLineSegmentsForWallModelRenderAux()
        {
            // Clearing the context first leaves the shared dictionary untouched as long as it is
            // the separate copy that UpdateSharedData made with ToDictionary.
            Context.WallRenderData.GridLinesSegments.Clear();
            // Keys come from an existing dictionary, so ToDictionary meets no duplicates. Every
            // value must be a GridRendererLineSegment, or the cast throws.
            foreach (var keyValuePair in _gridRendererSharedData.GridSegments.ToDictionary(e=>(IGridLine)e.Key,e=> new GridLineSegment(e.Value) { GridLine = (IGridLine)((GridRendererLineSegment)e.Value).GridLine }))
            {
                Context.WallRenderData.GridLinesSegments.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        private void UpdateSharedData()
        {
            _gridRendererSharedData.GridBoundingBoxData = Context.WallRenderData.ModelBoundingBox.ToLegaxyModel();
            // A new dictionary is built on each call, so the renderer never works on the context's
            // own collection.
            _gridRendererSharedData.GridSegments = Context.WallRenderData.GridLinesSegments.ToDictionary(e=>(IGridRendererRenderData)e.Key,e=>(SegmentData)e.Value);
            _gridRendererSharedData.SelectedObjects = Context.WallRenderData.SelectedGridLines.Select(e=> (IGridRendererRenderData)e).ToList();
            // True when the model has at least one node, plate or linear object.
            _gridRendererSharedData.ModelHasAnyEntities = Context.Model.Nodes.Any() || Context.Model.Plates.Any() || Context.Model.LinearObjects.Any();
            _gridRendererSharedData.DimensionStructureFormatter = Context.Units.DimensionStructureFormatter;
            _gridRendererSharedData.DimensionStructure = Context.Model.Units.DimensionStructure;
            _gridRendererSharedData.DimensionStructureSymbol = Context.Units.DimensionStructureSymbol;
            // When the context has no grid line settings, the defaults are converted instead.
            _gridRendererSharedData.GridRendererLineSettings =
                Context.GridLineSettings?.ConvertToGridRendererLineSettings()
                ?? MeldaZa.CoreAssets.Wall.Core.Core.Settings.GridLineSettings.Default.ConvertToGridRendererLineSettings();
            _gridRendererSharedData.GridRendererModelInfo = Context.Model.ModelInfo.ConvertToGridRendererModelInfo();
            _gridRendererSharedData.GridRendererOptions = Context.Options.ToGridRendererOptions();
            _gridRendererSharedData.Editor = Editor;
        }
        #endregion
    }
}
