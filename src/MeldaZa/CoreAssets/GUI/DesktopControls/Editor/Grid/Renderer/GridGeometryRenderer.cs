/*
 * Builds and maintains the Eyeshot editor entities for a structural grid: the grid lines, a
 * circular label at the end of each line, a spacing dimension between each pair of adjacent lines,
 * and an overall dimension along each side. Render is the entry point and runs its steps inside
 * one BeginInit/EndInit pair. It measures the grid from the render data, makes sure the layers,
 * text style and material exist, and records which settings changed since the last call. It then
 * picks the lines to dimension, recomputes every line's segment into the shared GridSegments map,
 * and rebuilds the label block when needed. Finally it adds, updates or removes entities according
 * to the show options. Lines, spacing dimensions and labels are cached between calls, so unchanged
 * entities stay in the editor and only changed ones are replaced; the overall dimensions are
 * rebuilt on every pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Geometry.Helpers;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using devDept.Geometry.Entities;
using devDept.Graphics;
using Helpers;
using DimensionStructureSystem =
    MeldaZa.CoreAssets.Units.LengthUnit;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Attribute = devDept.Eyeshot.Entities.Attribute;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using PointComparison;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Renderer
{
    /// <summary>
    /// The caches and the previous-* fields persist across Render calls and assume that the
    /// entities they reference are still in EditorEntities. ClearAll and the Remove* helpers empty
    /// the editor layers and the matching caches together so the two stay in step.
    /// </summary>
    public sealed class GridGeometryRenderer
    {
        #region Constructors
        /// <summary>
        /// Keeps only a reference to the shared data. Every editor, settings and options property
        /// below reads through it on each access, so changes made to the shared object are picked
        /// up on the next Render without notifying this class.
        /// </summary>
        public GridGeometryRenderer(GridRendererSharedData gridRendererSharedData)
        {
            this.gridRendererSharedData = gridRendererSharedData;
        }
        #endregion

        #region Static Fields
        /// <summary>
        /// Lower end of the fallback range used when a direction has fewer than two grid lines;
        /// GetStartCoordinate clamps a minimum to at most this value.
        /// </summary>
        public static readonly double DefaultGridStart = 0;
        /// <summary>
        /// Upper end of the fallback range. With only horizontal lines at Y 3 and 9, the X range
        /// becomes Min(double.MaxValue, 0) = 0 to Max(double.MinValue, 22) = 22.
        /// </summary>
        public static readonly double DefaultGridEnd = 22;
        #endregion

        #region Constants
        private const string GridLabelsMaterial = "GridLabelsMaterial";
        /// <summary>
        /// Name of the single block definition shared by every label reference; GenerateBlocks
        /// replaces the definition under this name, so all labels pick up a new look at once.
        /// </summary>
        private const string BlockKey = "GridLabelBlock";
        /// <summary>
        /// Attribute tag inside the label block. The block definition holds the placeholder "?",
        /// and each BlockReference stores its own grid label under this tag.
        /// </summary>
        private const string GridLabelValueKey = "GridLabelValue";

        /// <summary>
        /// Fixed 0..22 box used by InitializeSettings as the size reference before a grid box has
        /// been calculated, when DimensionBoundingBox is still null.
        /// </summary>
        public BoundingBoxData VirtualGridBox { get; } =
            new BoundingBoxData(new Point(0, 0), new Point(DefaultGridEnd, DefaultGridEnd));
        #endregion

        #region Fields

        private readonly GridRendererSharedData gridRendererSharedData;
        /// <summary>
        /// Lines chosen by CreateGridsForDimensions, kept in list order. Each adjacent pair yields
        /// one spacing dimension, and the list counts decide whether overall dimensions are shown
        /// and how much room GetGridSegment leaves for them.
        /// </summary>
        private readonly List<IGridRendererRenderData> horizontalDimensionGridLines = new List<IGridRendererRenderData>();
        private readonly List<IGridRendererRenderData> verticalDimensionGridLines = new List<IGridRendererRenderData>();
        /// <summary>
        /// Snapshot taken by InitializeSettings, together with the previous* fields below; each
        /// Render compares current values against these to decide whether the label block must be
        /// rebuilt.
        /// </summary>
        private GridRendererLineSettings previousSettings;
        private double previousEdgeExtensionVertical;
        private double previousEdgeExtensionHorizontal;
        private GridRendererVerticalLocation previousVerticalLabelsLocation;
        private GridRendererHorizontalLocation previousHorizontalLabelsLocation;
        private GridRendererOptions previousRenderOptions;
        private BoundingBoxData previousGridSize;
        private BoundingBoxData previousWorkspaceBb;
        /// <summary>
        /// Set by InitializeSettings on each Render. While true, GenerateBlocks rebuilds the label
        /// block and AddOrUpdateLabel replaces every cached label reference, even one whose
        /// position has not moved.
        /// </summary>
        private bool requiresBlockLabelUpdate;
        /// <summary>
        /// Line settings captured at the start of Render by InitializeSettings. Styling and entity
        /// creation read this field rather than the live shared settings, so it must be assigned
        /// before any of them run.
        /// </summary>
        private GridRendererLineSettings settings;
        /// <summary>
        /// Formatter for dimension values, refreshed from the shared data in Initialize on each
        /// Render; FormatDimensionText and CalculateTotalDimensionValue depend on it.
        /// </summary>
        private IUnitValueFormatter dimensionValueFormat;
        /// <summary>
        /// Spacing dimensions keyed by a point holding only the location of the second line of each
        /// pair: Y for horizontal grid lines, X for vertical ones, with the other coordinates left
        /// at zero.
        /// </summary>
        private readonly FastDuplicateCache<Point3D, CustomLinearDim> horizontalDimsCache = new(new PointComparer());
        private readonly FastDuplicateCache<Point3D, CustomLinearDim> verticalDimsCache = new(new PointComparer());
        /// <summary>
        /// Label references keyed by label text, so two lines that carry the same label share one
        /// cache entry and the one processed later replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, BlockReference> verticalLabelsCache = new Dictionary<string, BlockReference>();
        private readonly Dictionary<string, BlockReference> horizontalLabelsCache = new Dictionary<string, BlockReference>();
        /// <summary>
        /// Line entities keyed by (0, Y) for horizontal lines and (X, 0) for vertical lines, as
        /// built in RenderGridLineEntities and in the cleanup callbacks.
        /// </summary>
        private readonly FastDuplicateCache<Point3D, CustomLineEntity> horizontalLinesCache = new(PointComparer.Instance);
        private readonly FastDuplicateCache<Point3D, CustomLineEntity> verticalLinesCache = new(PointComparer.Instance);

        /// <summary>
        /// Sizes produced by GetBaseDimParameters and its variants on each call. Alignment keeps
        /// its enum default unless GetDimsParameters sets MiddleCenter.
        /// </summary>
        private sealed class DimParameters
        {
            public double TextHeight { get; set; }
            public double ArrowHeadSize { get; set; }
            public Text.alignmentType Alignment { get; set; }
            public double OffsetVertical { get; set; }
            public double OffsetHorizontal { get; set; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Editor and the collection accessors below resolve through the shared data on every use,
        /// so they always refer to the current editor instance.
        /// </summary>
        private EyeshotEditor Editor => gridRendererSharedData.Editor;
        private EntityList EditorEntities => Editor.Entities;
        private LayerKeyedCollection EditorLayers => Editor.Layers;
        private TextStyleKeyedCollection EditorTextStyles => Editor.TextStyles;
        private MaterialKeyedCollection EditorMaterials => Editor.Materials;
        private BlockKeyedCollection EditorBlocks => Editor.Blocks;
        private GridRendererVerticalLocation VerticalLabelsLocation =>
            gridRendererSharedData.GridRendererModelInfo.VerticalLabelsLocation;

        private GridRendererHorizontalLocation HorizontalLabelsLocation =>
            gridRendererSharedData.GridRendererModelInfo.HorizontalLabelsLocation;

        private double EdgeExtensionVertical =>
            gridRendererSharedData.GridRendererModelInfo.EdgeExtensionVertical;

        private double EdgeExtensionHorizontal =>
            gridRendererSharedData.GridRendererModelInfo.EdgeExtensionHorizontal;

        private GridRendererLineSettings GridRendererLineSettings => gridRendererSharedData.GridRendererLineSettings;
        private GridRendererOptions GridRendererOptions => gridRendererSharedData.GridRendererOptions;

        private BoundingBoxData GridBoundingBoxData =>
            gridRendererSharedData.GridBoundingBoxData;

        private string GridLayer => gridRendererSharedData.RendererSharedData.GridLayer;
        private string GridLabelAndDimensionStyle => gridRendererSharedData.RendererSharedData.GridLabelAndDimensionStyle;
        private string DefaultFontName => gridRendererSharedData.RendererSharedData.DefaultFontName;
        private string DimensionsLayer => gridRendererSharedData.RendererSharedData.DimensionsLayer;
        private string GridLabelsLayer => gridRendererSharedData.RendererSharedData.GridLabelsLayer;
        private string TotalDimensionsLayer => gridRendererSharedData.RendererSharedData.TotalDimensionsLayer;
        private Color SelectionColor => gridRendererSharedData.RendererSharedData.SelectionColor;
        private double GridZ => gridRendererSharedData.RendererSharedData.GridZ;
        /// <summary>
        /// MinX through MaxY hold the grid extents from the last CalculateBoundingBox. They start
        /// at double.MaxValue and double.MinValue, so an axis without lines keeps those values
        /// unless the fallback branch widens it to the default range.
        /// </summary>
        public double MinX { get; private set; }
        public double MinY { get; private set; }
        public double MaxX { get; private set; }
        public double MaxY { get; private set; }
        /// <summary>
        /// Box around the grid lines, or the fallback or model-derived box when the grid is not
        /// Valid; null until CalculateBoundingBox has run.
        /// </summary>
        public BoundingBoxData GridBox { get; private set; }
        /// <summary>
        /// Same extents as GridBox at the time it is calculated. This is the box GetGridBoundingBox
        /// returns, and so the base of every workspace and size calculation.
        /// </summary>
        public BoundingBoxData SmartGridBox { get; private set; }
        /// <summary>
        /// Alias of SmartGridBox, read by InitializeSettings and CreateLabelEntity; it is null
        /// before the first CalculateBoundingBox.
        /// </summary>
        public BoundingBoxData DimensionBoundingBox => SmartGridBox;
        /// <summary>
        /// True only when there are at least two lines in each direction and both the X and Y spans
        /// exceed 0.001.
        /// </summary>
        public bool Valid { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Restyles the cached line entities for the current selection without rebuilding them, and
        /// regenerates the editor only if some line's color, weight, stipple or Z changed.
        /// </summary>
        public void InvalidateSelection()
        {
            // Both calls are stored in variables before they are combined, so both caches are
            // restyled; folding them into a single || expression would skip the second cache
            // whenever the first one changed.
            var verticalLinesChanged = Invalidate(verticalLinesCache.Values);
            var horizontalLinesChanged = Invalidate(horizontalLinesCache.Values);
            if (horizontalLinesChanged || verticalLinesChanged)
            {
                EditorEntities.Regen();
            }
        }
        /// <summary>
        /// hideGrid removes the grid entities and overall dimensions while still recomputing
        /// extents, segments and the label block. addExtraDimensions lets CreateGridsForDimensions
        /// add boundary lines at the workspace edges.
        /// </summary>
        public void Render(List<IGridRendererRenderData> renderData, bool hideGrid = false, bool addExtraDimensions = true)
        {
            // All entity changes happen between BeginInit and EndInit, so the editor sees one
            // batch of changes for the whole pass.
            Editor.BeginInit();

            // CalculateBoundingBox must come first: Initialize, segments, sizes and workspace
            // boxes all read SmartGridBox, and InitializeSettings compares its size with the
            // previous pass.
            CalculateBoundingBox(renderData);
            Initialize();

            // Dimension lines are chosen before the segments because GetGridSegment reads
            // TotalHorizontal/VerticalDimensionsAreVisible, which depend on the counts in these
            // lists.
            CreateGridsForDimensions(renderData, addExtraDimensions);
            RegenerateGridSegments(renderData);

            // The block is rebuilt before any labels are placed, so new references point at the
            // current definition.
            GenerateBlocks();

            // Lines, spacing dimensions and labels are shown only when the option ShowGrid is on
            // and the caller did not pass hideGrid.
            if (GridRendererOptions.ShowGrid && !hideGrid)
            {
                RenderGridLineEntities(renderData);
                if (GridRendererOptions.ShowGridDimensions)
                {
                    AddHorizontalGridDims();
                    AddVerticalGridDims();
                }
                else
                {
                    RemoveAllDimensions();
                }

                if (GridRendererOptions.ShowGridLabels)
                {
                    RenderHorizontalGridLabels(renderData);
                    RenderVerticalGridLabels(renderData);
                }
                else
                {
                    RemoveAllLabels();
                }
            }
            else
            {
                // Also removes the overall dimensions; the InvalidateTotalDimensions call below
                // does not re-add them, because it checks ShowGrid itself.
                ClearAll();
            }
            // Overall dimensions are not cached; InvalidateTotalDimensions deletes and recreates
            // them on every visible Render.
            if (!hideGrid)
            {
                InvalidateTotalDimensions(renderData);
            }
            else
            {
                RemoveTotalDimensions();
            }
            Editor.EndInit();
        }

        /// <summary>
        /// The null-conditional calls make this a no-op when the shared data or its segment map is
        /// missing.
        /// </summary>
        public void ClearGridSegments()
        {
            gridRendererSharedData?.GridSegments?.Clear();
        }

        /// <summary>
        /// Removes every kind of grid entity from the editor and empties the line, label and
        /// dimension caches, so the next Render creates everything from scratch.
        /// </summary>
        public void ClearAll()
        {
            RemoveAllLines();
            RemoveAllLabels();
            RemoveAllDimensions();
            RemoveTotalDimensions();
        }




        #endregion

        #region Methods

        /// <summary>
        /// Scans the render data once, tracking extents and lines per direction. Example: vertical
        /// lines at X 0, 6 and 12 plus horizontal lines at Y 0 and 8 are Valid and give a GridBox
        /// of (0,0)-(12,8). With a single vertical line at X 30 and two horizontal lines at Y 3 and
        /// 9, the X range becomes Min(30, 0) = 0 to Max(30, 22) = 30.
        /// </summary>
        public void CalculateBoundingBox(List<IGridRendererRenderData> renderData)
        {
            // The extents are reset at the start of each call, so values from a previous Render
            // never leak into the new box.
            double minYCoordinate = double.MaxValue, minXCoordinate = double.MaxValue;
            MinY = minYCoordinate;
            MinX = minXCoordinate;

            double maxYCoordinate = double.MinValue, maxXCoordinate = double.MinValue;
            MaxY = maxYCoordinate;
            MaxX = maxXCoordinate;

            GridBox = null;
            SmartGridBox = null;

            var verticalLines = new List<IGridRendererRenderData>();
            var horizontalLines = new List<IGridRendererRenderData>();
            int verticalCounter = 0;
            int horizontalCounter = 0;
            foreach (var line in renderData)
            {
                if (line.IsHorizontal)
                {
                    MinY = Math.Min(MinY, line.Location);
                    MaxY = Math.Max(MaxY, line.Location);
                    horizontalLines.Add(line);
                    horizontalCounter++;
                }
                else
                {
                    MinX = Math.Min(MinX, line.Location);
                    MaxX = Math.Max(MaxX, line.Location);
                    verticalLines.Add(line);
                    verticalCounter++;
                }
            }

            // The 0.001 tolerance rejects grids whose lines in one direction all share one
            // location, for example two vertical lines both at X 5.
            Valid = horizontalCounter > 1 && verticalCounter > 1 && Math.Abs(MinX - MaxX) > 0.001 && Math.Abs(MinY - MaxY) > 0.001;
            if (Valid)
            {
                GridBox = new BoundingBoxData(new Point(MinX, MinY), new Point(MaxX, MaxY));
                SmartGridBox = new BoundingBoxData(new Point(MinX, MinY), new Point(MaxX, MaxY));
            }
            else
            {
                // Cloned before the branches so that expanding it below does not change the shared
                // GridBoundingBoxData.
                var modelBox = GridBoundingBoxData.Clone();
                if (horizontalCounter > 1)
                {
                    // Only the X axis lacks lines here, so only X is clamped to the default range;
                    // the MinX/MaxX properties are then widened to match.
                    GridBox = new BoundingBoxData(new Point(GetStartCoordinate(MinX), MinY), new Point(GetEndCoordinate(MaxX), MaxY));
                    MinX = Math.Min(DefaultGridStart, MinX);
                    MaxX = Math.Max(DefaultGridEnd, MaxX);
                }
                else if (verticalCounter > 1)
                {
                    GridBox = new BoundingBoxData(new Point(MinX, GetStartCoordinate(MinY)), new Point(MaxX, GetEndCoordinate(MaxY)));
                    MinY = Math.Min(DefaultGridStart, MinY);
                    MaxY = Math.Max(DefaultGridEnd, MaxY);
                }
                else
                {
                    // Neither direction has two lines, so both axes are clamped. With no lines at
                    // all this gives 0..22 on each axis.
                    GridBox = new BoundingBoxData(new Point(GetStartCoordinate(MinX), GetStartCoordinate(MinY)), new Point(GetEndCoordinate(MaxX), GetEndCoordinate(MaxY)));
                }

                // Separate instance, so later changes to SmartGridBox do not affect GridBox.
                SmartGridBox = (BoundingBoxData)GridBox.Clone();
                // When the model has entities, the model box is grown to include every line
                // location and replaces both boxes. The fallback 0..22 range then no longer
                // applies.
                if (GridBoundingBoxData != null && gridRendererSharedData.ModelHasAnyEntities)
                {
                    verticalLines.ForEach(item => modelBox.ExpandToX(item.Location));
                    horizontalLines.ForEach(item => modelBox.ExpandToY(item.Location));
                    SmartGridBox = modelBox;
                    GridBox = modelBox.Clone();
                }
            }
        }

        /// <summary>
        /// Computes the drawn extent of one line. The line covers the workspace, runs past it on
        /// the label side far enough to reach the label circle, and on the other side by one label
        /// diameter, plus the edge extension on both sides. Example: TextHeight 1, overall
        /// dimensions visible, edge extension 2, vertical labels at Top, workspace Y 0..20. The
        /// vertical line then runs from Y 0-2-2 = -4 to 20+6+2 = 28.
        /// </summary>
        public GridRendererLineSegment GetGridSegment(IGridRendererRenderData gridLine)
        {
            if (gridLine == null)
            {
                return null;
            }

            var workspace = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var offsetSize = GetGridLabelSizeParameters().TextHeight;
            // Horizontal lines use EdgeExtensionHorizontal and vertical lines use
            // EdgeExtensionVertical, matching the label and dimension placement methods.
            var edgeExtension = gridLine.IsHorizontal ? EdgeExtensionHorizontal : EdgeExtensionVertical;
            var labelsAtTopOrLeft = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left;
            var labelsAtRight = VerticalLabelsLocation == GridRendererVerticalLocation.Top;
            var totalDimVisible = gridLine.IsHorizontal
                ? TotalHorizontalDimensionsAreVisible
                : TotalVerticalDimensionsAreVisible;
            // 6 text heights leave room for the overall dimension row between the workspace and
            // the labels; otherwise 4 are enough for the spacing dimensions.
            var totalOffset = offsetSize * (totalDimVisible ? 6 : 4);
            // Two text heights on the side away from the labels.
            var diameter = offsetSize * 2;
            var minX = workspace.MinX;
            var maxX = workspace.MaxX;
            var minY = workspace.MinY;
            var maxY = workspace.MaxY;
            Point start;
            if (!gridLine.IsHorizontal)
            {
                // labelsAtRight is true when vertical labels are at Top, so a vertical line gets
                // the short margin at the bottom and the long one at the top; with labels at
                // Bottom the two margins swap.
                start = new Point(gridLine.Location,
                    minY - (!labelsAtRight ? totalOffset : diameter) - edgeExtension);
            }
            else
            {
                start = new Point(minX - (labelsAtTopOrLeft ? totalOffset : diameter) - edgeExtension,
                    gridLine.Location);
            }

            // Mirrors the start point. A horizontal line reaches past MaxX by the long margin
            // unless labels are on the Left; a vertical line reaches past MaxY by the long margin
            // when labels are at Top.
            var end = gridLine.IsHorizontal
                ? new Point(maxX + (!labelsAtTopOrLeft ? totalOffset : diameter) + edgeExtension,
                    gridLine.Location)
                : new Point(gridLine.Location, maxY + (labelsAtRight ? totalOffset : diameter) + edgeExtension);
            return new GridRendererLineSegment(start, end) { GridLine = gridLine };
        }

        /// <summary>
        /// GetStartCoordinate and GetEndCoordinate widen a range to include at least
        /// DefaultGridStart..DefaultGridEnd.
        /// </summary>
        private static double GetStartCoordinate(double value) => Math.Min(value, DefaultGridStart);
        private static double GetEndCoordinate(double value) => Math.Max(value, DefaultGridEnd);

        /// <summary>
        /// Prepares the editor-level resources used by every later step and captures this pass's
        /// settings.
        /// </summary>
        private void Initialize()
        {
            // A layer is created only when missing. Existing layers keep their properties apart
            // from those assigned explicitly below and in RenderGridLineEntities.
            if (!LayerExists(GridLayer))
            {
                RecreateLayer(GridLayer);
            }
            if (!LayerExists(DimensionsLayer))
            {
                RecreateLayer(DimensionsLayer);
            }
            if (!LayerExists(GridLabelsLayer))
            {
                RecreateLayer(GridLabelsLayer);
            }
            if (!LayerExists(TotalDimensionsLayer))
            {
                RecreateLayer(TotalDimensionsLayer);
            }
            // Must run before any styling, because it assigns the settings field and sets
            // requiresBlockLabelUpdate for GenerateBlocks.
            InitializeSettings();
            // Layer color is reassigned on every Render, so a changed dimension color reaches
            // entities that take their color from the layer.
            EditorLayers[DimensionsLayer].Color = GridRendererLineSettings.DimensionsLabelColor.Convert();

            EditorLayers[GridLabelsLayer].LineWeight = GridRendererLineSettings.LineThicknessValue;
            // White fill material for the label circles built by CreateLabelCircle; its diffuse
            // color is reset to white if it was changed.
            CreateOrUpdateMaterial(GridLabelsMaterial, Color.White);

            dimensionValueFormat = gridRendererSharedData.DimensionStructureFormatter;
            // The style is added only once, with height 1.0; a later change to DefaultFontName
            // does not replace an existing style of this name.
            if (!EditorTextStyles.Contains(GridLabelAndDimensionStyle))
            {
                EditorTextStyles.AddOrReplace(new TextStyle(GridLabelAndDimensionStyle, DefaultFontName,
                    FontStyle.Regular, 1.0f));
            }
           
        }

        /// <summary>
        /// Union of the grid box with the model bounds, or of the grid box with itself when the
        /// model is empty. Labels, dimensions and segments are all placed relative to this box.
        /// </summary>
        private BoundingBoxData GetWorkspaceBoundingBox(BoundingBoxData gridBox)
        {
            var modelBox = gridRendererSharedData.ModelHasAnyEntities ? GridBoundingBoxData.Clone() : gridBox;
            return BoundingBoxUnion(gridBox, modelBox);
        }

        private BoundingBoxData GetGridBoundingBox()
        {
            return SmartGridBox;
        }

        /// <summary>
        /// The shared map is cleared first, so lines no longer in the render data lose their
        /// segments; RenderGridLineEntities draws exactly the entries left here.
        /// </summary>
        private void RegenerateGridSegments(List<IGridRendererRenderData> renderData)
        {
            // Keys are the render data objects themselves, so each entry is replaced on every pass
            // rather than matched by location.
            gridRendererSharedData.GridSegments.Clear();

            foreach (var line in renderData)
            {
                gridRendererSharedData.GridSegments[line] = GetGridSegment(line);
            }
        }

        /// <summary>
        /// Selected lines are drawn 1.75 times thicker; a thickness of 2 becomes 3.5.
        /// </summary>
        private float GetGridLineThickness(bool isSelected)
        {
            if (!isSelected)
            {
                return settings.LineThicknessValue;
            }
            return settings.LineThicknessValue * 1.75f;
        }

        /// <summary>
        /// Brings a line in line with its selection state and reports whether anything changed.
        /// Selected lines are solid (stipple 0), use the selection color and sit at GridZ;
        /// unselected lines use the configured stipple and color at Z 0.
        /// </summary>
        private bool ApplyStyle(CustomLineEntity entity, bool selected)
        {
            // Stipple 0 is used for selected lines in place of the configured pattern.
            var stipple = selected ? (ushort)0 : settings.EffectiveLineStipple;
            var lineWeight = GetGridLineThickness(selected);
            var color = selected ? SelectionColor : settings.GridLinesColor.ToDrawingColor();
            var changed = false;
            if (entity.Color != color)
            {
                entity.Color = color;
                changed = true;
            }

            if (entity.LineWeight != lineWeight)
            {
                entity.LineWeight = lineWeight;
                changed = true;
            }

            if (entity.Stipple != stipple)
            {
                entity.Stipple = stipple;
                changed = true;
            }

            // Both end points are moved to the same Z, so the line stays flat at either 0 or
            // GridZ.
            var z = selected ? GridZ : 0;
            if (entity.StartPoint.Z != z)
            {
                entity.StartPoint = new Point3D(entity.StartPoint.X, entity.StartPoint.Y, z);
                entity.EndPoint = new Point3D(entity.EndPoint.X, entity.EndPoint.Y, z);
                changed = true;
            }

            if (changed)
            {
                // required for selection to work.
                entity.RegenMode = regenType.CompileOnly;
            }

            return changed;
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Display value from the current formatter, followed by a space and the unit symbol when
        /// ShowUnits is on.
        /// </summary>
        private string FormatDimensionText(double value)
        {
            return dimensionValueFormat.CreateDisplayValue(value) + (GridRendererOptions.ShowUnits ? AddDimensionUnitSymbol() : "");
        }

        private string AddDimensionUnitSymbol()
        {
            return " " + gridRendererSharedData.DimensionStructureSymbol.Symbol;
        }

        /// <summary>
        /// Restyles every line in the sequence for the current selection and returns true if at
        /// least one changed.
        /// </summary>
        private bool Invalidate(IEnumerable<CustomLineEntity> lines)
        {
            var selectedObjects = gridRendererSharedData.SelectedObjects;
            // Aggregate enumerates the whole sequence, so ApplyStyle runs for every line;
            // switching to Any() would stop at the first change and leave later lines unstyled.
            return lines.Select(entity => new { entity, line = entity.EntityData })
                .Select(a => ApplyStyle(a.entity, selectedObjects.Contains(a.line)))
                .Aggregate(false, (current, temp) => current || temp);
        }

        /// <summary>
        /// Takes the per-axis minimum and maximum of two boxes. Note the constructor's argument
        /// order: minX, maxX, minY, maxY.
        /// </summary>
        private BoundingBoxData BoundingBoxUnion(BoundingBoxData bbA, BoundingBoxData bbB)
        {
            double minX = bbA.MinX < bbB.MinX ? bbA.MinX : bbB.MinX;
            double maxX = bbA.MaxX > bbB.MaxX ? bbA.MaxX : bbB.MaxX;
            double maxY = bbA.MaxY > bbB.MaxY ? bbA.MaxY : bbB.MaxY;
            double minY = bbA.MinY < bbB.MinY ? bbA.MinY : bbB.MinY;
            return new BoundingBoxData(minX, maxX, minY, maxY);
        }

        /// <summary>
        /// Larger side of the workspace box, the base for all text and arrow sizes. A 30 by 12
        /// workspace gives 30.
        /// </summary>
        private double CalculateDimension(BoundingBoxData gridBb)
        {
            var modelBb = gridRendererSharedData.ModelHasAnyEntities ? GridBoundingBoxData : gridBb;
            var workspaceBox = BoundingBoxUnion(gridBb, modelBb);
            return Math.Max(workspaceBox.Width, workspaceBox.Height);
        }

        /// <summary>
        /// Adds only entities not already in the editor, so cached entities passed again are not
        /// added twice. Each call scans all of EditorEntities once, and duplicates in the input
        /// collapse in the hash set.
        /// </summary>
        private void AddRange<TEntity>(IList<TEntity> entities, string layer) where TEntity : Entity
        {
            if(entities == null || !entities.Any())
            {
                return;
            }
            // OfType<Entity> widens the element type so the set can be passed to
            // EditorEntities.AddRange.
            var entitiesSet = entities.OfType<Entity>().ToHashSet();
            foreach (Entity entity in EditorEntities)
            {
                entitiesSet.Remove(entity);
            }
            // Every entity added here is placed on the given layer.
            EditorEntities.AddRange(entitiesSet, layer);
        }

        /// <summary>
        /// Same behavior as the IList overload; it is chosen for the HashSet&lt;Entity&gt;
        /// collections built by the label methods.
        /// </summary>
        private void AddRange<TEntity>(ISet<TEntity> entities, string layer) where TEntity : Entity
        {
            if (entities == null || !entities.Any())
            {
                return;
            }
            var entitiesSet = entities.OfType<Entity>().ToHashSet();
            foreach (Entity entity in EditorEntities)
            {
                entitiesSet.Remove(entity);
            }
            EditorEntities.AddRange(entitiesSet, layer);
        }

        private bool LayerExists(string layerName)
        {
            return EditorLayers.Contains(layerName);
        }

        /// <summary>
        /// Removes any existing layer of this name before adding a fresh one, then returns the new
        /// layer from the collection.
        /// </summary>
        private Layer RecreateLayer(string layerName)
        {
            if (EditorLayers.Contains(layerName))
            {
                EditorLayers.Remove(layerName);
            }
            EditorLayers.Add(layerName);
            return EditorLayers[layerName];
        }

        private Material CreateOrUpdateMaterial(string name, Color color)
        {
            return CreateOrUpdateMaterial(name, color, out var _);
        }

        /// <summary>
        /// Adds the material if missing; otherwise it only updates Diffuse. changed reports whether
        /// either happened.
        /// </summary>
        private Material CreateOrUpdateMaterial(string name, Color color, out bool changed)
        {
            changed = false;
            if (!EditorMaterials.Contains(name))
            {
                var material = new Material(name, color);
                EditorMaterials.AddOrReplace(material);
                changed = true;
                return material;
            }

            var result = EditorMaterials[name];
            // Only Diffuse is compared, so other material properties set elsewhere are left
            // untouched.
            if (result.Diffuse != color)
            {
                changed = true;
                result.Diffuse = color;
            }
            return result;
        }

        /// <summary>
        ///     Determines, which lines we want to use for "dimensions".
        /// </summary>
        public void CreateGridsForDimensions(List<IGridRendererRenderData> renderData, bool addExtraDimensions = true)
        {
            // One workspace box is computed and used for both directions, so boundary lines in X
            // and Y come from the same extents.
            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var horizontalLines = renderData.Where(item => item.IsHorizontal).ToList();
            // only horizontal lines that exist in Existing model (that's why extra dimensions for horizontal lines are calculated)
            if (addExtraDimensions)
            {
                horizontalLines = horizontalLines.Where(item => item == horizontalLines.First() || Math.Abs(item.Spacing) >= 0).ToList();
            }

            horizontalDimensionGridLines.Clear();
            // The list may gain boundary lines at the workspace edges, so the spacing dimensions
            // reach the edges of the model.
            horizontalDimensionGridLines.AddRange(AddExtraDimensions(horizontalLines, workspaceBb, addExtraDimensions));

            var verticalLines = renderData.Where(item => !item.IsHorizontal).ToList();

            // only vertical lines that exist in Existing model (that's why extra dimensions for vertical lines are calculated)
            if (addExtraDimensions)
            {
                // Keeps the first vertical line and every later one with positive Spacing. Lines
                // with spacing [0, 5, 0, 3] keep the first, second and fourth.
                verticalLines = verticalLines.Where(item => item == verticalLines.First() || item.Spacing > 0).ToList();
            }

            verticalDimensionGridLines.Clear();
            verticalDimensionGridLines.AddRange(AddExtraDimensions(verticalLines, workspaceBb, addExtraDimensions));
        }

        /// <summary>
        /// Also clears the overall-dimension layer, because ClearAll and the ShowGridDimensions-off
        /// branch both expect no dimensions of any kind to remain.
        /// </summary>
        private void RemoveAllDimensions()
        {
            EditorEntities.RemoveWhere(item => item.LayerName == DimensionsLayer);
            EditorEntities.RemoveWhere(entity => entity.LayerName == TotalDimensionsLayer);
            horizontalDimsCache.Clear();
            verticalDimsCache.Clear();
        }

        /// <summary>
        /// When requested and the model has entities, treats the first and last list entries as the
        /// extremes and adds unlabeled lines at the workspace edges beyond them. Example: vertical
        /// lines at X 2..10 and a workspace from X 0 to 14 add X 0 (spacing 2) at the front and X
        /// 14 (spacing 4) at the end. The list passed in is modified in place and returned.
        /// </summary>
        private List<IGridRendererRenderData> AddExtraDimensions(List<IGridRendererRenderData> gridLines, BoundingBoxData boundingBox, bool addExtraDimensions)
        {
            if (addExtraDimensions)
            {
                var firstLine = gridLines.FirstOrDefault();
                var lastLine = gridLines.LastOrDefault();
                var isModelCanBeDimensioned = gridRendererSharedData.ModelHasAnyEntities;
                if (firstLine != null && lastLine != null && isModelCanBeDimensioned != false)
                {
                    var horizontal = firstLine.IsHorizontal;
                    // Horizontal lines use the box's Rect Top and Bottom and vertical lines use
                    // Left and Right. Values are rounded to 3 decimals so near-equal edges do not
                    // produce zero-width dimensions.
                    double minGridLine = Math.Round(horizontal ? boundingBox.Rect.Top : boundingBox.Rect.Left, 3);
                    double maxGridLine = Math.Round(horizontal ? boundingBox.Rect.Bottom : boundingBox.Rect.Right, 3);
                    // The comparison is also rounded, so an edge within 0.0005 of the first line
                    // adds nothing.
                    if (minGridLine < Math.Round(firstLine.Location, 3))
                    {
                        var gridLine = new GridRendererRenderData
                        {
                            Location = minGridLine,
                            Spacing = firstLine.Location - minGridLine,
                            IsHorizontal = horizontal,
                            Label = "",
                        };
                        gridLines.Insert(0, gridLine);
                    }

                    // Same test at the far end; the added line's Spacing is its distance from the
                    // last real line.
                    if (maxGridLine > Math.Round(lastLine.Location, 3))
                    {
                        var gridLine = new GridRendererRenderData
                        {
                            Location = maxGridLine,
                            Spacing = maxGridLine - lastLine.Location,
                            IsHorizontal = horizontal,
                            Label = "",
                        };
                        gridLines.Add(gridLine);
                    }
                }
                else
                {
                    return gridLines;
                }
            }
            return gridLines;
        }

        /// <summary>
        /// Builds one spacing dimension per adjacent pair of horizontal dimension lines. The
        /// dimensions run along Y at the workspace's left or right edge and are pushed outward.
        /// Example: lines at Y 0 and 6, labels on the Left, workspace MinX -1, TextHeight 0.5 and
        /// edge extension 1. Then p1 is (-1,0), p2 is (-1,6), and the dimension line sits at (-1-2,
        /// 3).
        /// </summary>
        private void AddHorizontalGridDims()
        {
            List<CustomLinearDim> dims = new List<CustomLinearDim>();
            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var parameters = GetDimLabelSizeParameters();
            var a = EdgeExtensionHorizontal;
            var dir = Vector3D.AxisY;
            var normal = Vector3D.Cross(Vector3D.AxisZ, dir);
            var belowWorkspace = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left;
            var w = belowWorkspace ? workspaceBb.MinX : workspaceBb.MaxX;
            // Collects the keys used in this pass; afterwards, any dimension in the cache whose
            // key was not used is removed from the editor.
            var locationsCache = new FastDuplicateCache<Point3D, Point3D>(PointComparer.Instance);
            // Two text heights plus the edge extension, applied away from the workspace on the
            // label side.
            var offset = parameters.TextHeight * 2 + a;
            // Resets X so the recorded key matches the form used in horizontalDimsCache, where
            // only Y identifies a line.
            void UpdateLocationAndConfirm(Point3D location)
            {
                location.X = 0;
                locationsCache.Add(location, location);
            }
            for (var i = 1; i < horizontalDimensionGridLines.Count; i++)
            {
                var prev = horizontalDimensionGridLines[i - 1];
                var curr = horizontalDimensionGridLines[i];
                var p1 = new Point3D(w, prev.Location);
                var p2 = new Point3D(w, curr.Location);
                var plane1 = new Plane(p1, dir, normal);
                var position = p1 + 0.5 * Vector3D.Subtract(p2, p1);
                // Moves the dimension outward: negative X when labels are on the Left, positive X
                // otherwise.
                position.X += offset * (belowWorkspace ? -1 : 1);
                // The absolute distance is used, so the shown value is positive even if a pair is
                // in descending order.
                var dimensionValue = FormatDimensionText(Math.Abs(curr.Location - prev.Location));
                // Keyed by the second line of the pair, so moving that line creates a new key and
                // the old dimension is cleaned up below.
                var cacheKey = new Point3D { Y = curr.Location };
                CreateOrUpdateDim(horizontalDimsCache, cacheKey, p1, p2, position, parameters, dimensionValue, plane1, dims, false);
                UpdateLocationAndConfirm(cacheKey);
            }

            // Runs after all pairs are processed, so only dimensions for pairs that no longer
            // exist are removed.
            CleanupInvalidCacheItems(horizontalDimsCache, locationsCache);
            AddRange(dims, DimensionsLayer);
            // The displayed value is a separate Text entity and must be added to the editor along
            // with its dimension.
            AddRange(dims.Select(item => item.CustomText).ToList(), DimensionsLayer);
        }

        /// <summary>
        /// Mirror of AddHorizontalGridDims for vertical lines. The dimensions run along X at the
        /// workspace's top or bottom edge, offset upward when labels are at Top and downward
        /// otherwise.
        /// </summary>
        private void AddVerticalGridDims()
        {
            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            List<CustomLinearDim> dims = new List<CustomLinearDim>();
            // Uses GetDimsParameters, which sets MiddleCenter alignment; the horizontal version
            // leaves Alignment at its default.
            var parameters = GetDimsParameters();
            var a = EdgeExtensionVertical;
            var dir = Vector3D.AxisX;
            var normal = Vector3D.Cross(Vector3D.AxisZ, dir);
            var belowWorkspace = VerticalLabelsLocation == GridRendererVerticalLocation.Top;
            // Measures along MaxY when labels are at Top and along MinY otherwise.
            var w = belowWorkspace ? workspaceBb.MaxY : workspaceBb.MinY;
            var locationsCache = new FastDuplicateCache<Point3D, Point3D>(PointComparer.Instance);
            var offset = parameters.TextHeight * 2 + a;
            void UpdateLocationAndConfirm(Point3D location)
            {
                location.Y = 0;
                locationsCache.Add(location, location);
            }
            for (var i = 1; i < verticalDimensionGridLines.Count; i++)
            {
                var prev = verticalDimensionGridLines[i - 1];
                var curr = verticalDimensionGridLines[i];
                var p1 = new Point3D(prev.Location, w);
                var p2 = new Point3D(curr.Location, w);
                var plane1 = new Plane(p1, dir, normal);
                var position = p1 + 0.5 * Vector3D.Subtract(p2, p1);
                position.Y += offset * (belowWorkspace ? 1 : -1);
                var dimensionValue = FormatDimensionText((curr.Location - prev.Location));
                var cacheKey = new Point3D { X = curr.Location };
                CreateOrUpdateDim(verticalDimsCache, cacheKey, p1, p2, position, parameters, dimensionValue, plane1,
                    dims, true);
                UpdateLocationAndConfirm(cacheKey);
            }

            CleanupInvalidCacheItems(verticalDimsCache, locationsCache);
            AddRange(dims, DimensionsLayer);
            AddRange(dims.Select(item => item.CustomText).ToList(), DimensionsLayer);
        }

        /// <summary>
        /// Reuses the cached dimension for a key, updating only the properties that differ and
        /// marking it for regeneration. A reused entity whose RegenMode still reads CompileOnly
        /// after these checks is removed from the editor and the cache and rebuilt below; otherwise
        /// it is kept and the method returns. A new dimension is added to the cache and to dims,
        /// which the caller then adds to the editor.
        /// </summary>
        private void CreateOrUpdateDim(FastDuplicateCache<Point3D, CustomLinearDim> cache, Point3D cacheKey, Point3D point1, Point3D point2, Point3D linePosition, DimParameters parameters,
            string dimensionValue, Plane drawingPlane, List<CustomLinearDim> dims, bool vertical)
        {
            var entity = cache.Get(cacheKey);
            // The extension-line extension is one third of the arrowhead size.
            var arrowSize = parameters.ArrowHeadSize / 3;
            var color = settings.DimensionsLabelColor.Convert();
            var textPosition = (Point3D)linePosition.Clone();
            // Outward sign: +1 for vertical-line dimensions with labels at Top, -1 at Bottom; -1
            // for horizontal-line dimensions with labels on the Left, +1 on the Right.
            var offsetDirection = vertical ?
                    VerticalLabelsLocation == GridRendererVerticalLocation.Top ? 1 : -1 :
                    HorizontalLabelsLocation == GridRendererHorizontalLocation.Left ? -1 : 1;
            // The text moves a further 0.75 text heights outward from the dimension line; with
            // TextHeight 0.4 that is 0.3.
            var textOffset = offsetDirection * parameters.TextHeight / 2 + offsetDirection * 0.25 * parameters.TextHeight;
            if (vertical)
            {
                textPosition.Y += textOffset;
            }

            if (!vertical)
            {
                textPosition.X += textOffset;
            }


			// The end points and the position are compared separately, so a pure move updates the
			// existing entity rather than rebuilding it.
			if (entity != null)
            {
                // update
                if (point1 != entity.ExtLine1)
                {
                    entity.ExtLine1 = point1;
                }
                if (point2 != entity.ExtLine2)
                {
                    entity.ExtLine2 = point2;
                }
                if (linePosition != entity.DimLinePosition || textPosition != entity.CustomText.InsertionPoint)
                {
                    entity.DimLinePosition = linePosition;
                    entity.CustomText.InsertionPoint = textPosition;
                    entity.MarkForRegen();
                }

                if (parameters.TextHeight != entity.Height)
                {
                    entity.Height = parameters.TextHeight;
                    entity.CustomText.Height = parameters.TextHeight;
                    entity.MarkForRegen();
                }

                if (entity.CustomText.TextString != dimensionValue)
                {
                    entity.CustomText.TextString = dimensionValue;
                    entity.MarkForRegen();
                }

                if (arrowSize != entity.ExtLineExt)
                {
                    entity.ExtLineExt = arrowSize;
                    entity.MarkForRegen();
                }

                if (color != entity.Color)
                {
                    entity.Color = color;
                    entity.MarkForRegen();
                }

                if (parameters.ArrowHeadSize != entity.ArrowheadSize)
                {
                    entity.ArrowheadSize = parameters.ArrowHeadSize;
                    entity.MarkForRegen();
                }

                if (parameters.Alignment != entity.Alignment)
                {
                    entity.Alignment = parameters.Alignment;
                    entity.MarkForRegen();
                }

                // If the entity is dropped here, its separate text entity is removed as well, so
                // no stray text remains.
                if (entity.RegenMode == regenType.CompileOnly)
                {
                    // invalidated entity
                    EditorEntities.Remove(entity);
                    EditorEntities.Remove(entity.CustomText);
                    cache.Remove(cacheKey);
                }
                else
                {
                    return;
                }
            }

            // TextOverride " " blanks the dimension's own text, because the value is drawn by the
            // separate CustomText entity. The extension lines are hidden, so only the dimension
            // line and arrows show.
            entity = new CustomLinearDim(drawingPlane, point1, point2, linePosition, parameters.TextHeight)
            {
                ArrowheadSize = parameters.ArrowHeadSize,
                Alignment = parameters.Alignment,
                ColorMethod = colorMethodType.byLayer,
                Color = color,
                RegenMode = regenType.CompileOnly,
                LayerName = DimensionsLayer,
                ShowExtLine1 = false,
                ShowExtLine2 = false,
                ExtLineExt = arrowSize,
                TextOverride = " ",
                StyleName = GridLabelAndDimensionStyle,
                TextLocation = elementPositionType.Between,
                ArrowsLocation = elementPositionType.Between
            };

            // The text is centered on its insertion point, so the offset computed above places its
            // middle.
            var customText = new Text(textPosition, dimensionValue, parameters.TextHeight, Text.alignmentType.MiddleCenter)
            {
                StyleName = GridLabelAndDimensionStyle
            };

            // Dimensions along Y carry text rotated 90 degrees about Z through its insertion
            // point, so the text runs along the dimension.
            if (!vertical)
            {
                customText.Rotate(Math.PI / 2, Vector3D.AxisZ, textPosition);
            }

            entity.CustomText = customText;

            // Only new or rebuilt dimensions reach dims, so the caller's AddRange touches only
            // entities the editor does not already hold.
            cache.Add(cacheKey, entity);
            dims.Add(entity);
        }

        /// <summary>
        /// Null input throws. Blank text and a lone dash (after trimming, so " - " counts) mean the
        /// line gets no label.
        /// </summary>
        private bool IsLabelEmpty(IGridRendererRenderData gridLine)
        {
            if (gridLine == null)
            {
                throw new ArgumentNullException(nameof(gridLine));
            }
            if (string.IsNullOrWhiteSpace(gridLine.Label))
            {
                return true;
            }

            // The ?. is never reached with null here, because the blank check above already
            // returned true.
            return string.Equals(gridLine.Label?.Trim(), "-");
        }

        /// <summary>
        /// Removes every cached label reference from the editor and empties both label caches.
        /// </summary>
        private void RemoveAllLabels()
        {
            EditorEntities.RemoveMatching(verticalLabelsCache.Values);
            EditorEntities.RemoveMatching(horizontalLabelsCache.Values);
            verticalLabelsCache.Clear();
            horizontalLabelsCache.Clear();
        }

        /// <summary>
        /// Drops cached labels whose text no longer appears among the non-empty labels of the given
        /// lines, removing their references from the editor.
        /// </summary>
        private void CleanupLabels(Dictionary<string, BlockReference> cache, List<IGridRendererRenderData> gridLines)
        {
            var validLabels = new HashSet<string>(gridLines.Where(item => !IsLabelEmpty(item)).Select(item => item.Label));
            foreach (var label in cache.Keys.Where(key => !validLabels.Contains(key)).ToList())
            {
                cache.TryGetValue(label, out var labelEntity);
                cache.Remove(label);
                if (labelEntity != null)
                {
                    EditorEntities.Remove(labelEntity);
                }
            }
        }

        /// <summary>
        /// Reuses a cached reference only if it is at the same point and no block rebuild is
        /// pending. Otherwise the old reference is removed and a new one is created, with the label
        /// stored in the GridLabelValueKey attribute. New references go into entities for the
        /// caller to add, and replace the cache entry.
        /// </summary>
        private void AddOrUpdateLabel(Dictionary<string, BlockReference> cache, Point3D center, string label, HashSet<Entity> entities)
        {
            var update = false;
            if (cache.TryGetValue(label, out var blockReference))
            {
                // invalidate
                if (blockReference.InsertionPoint != center || requiresBlockLabelUpdate)
                {
                    // Forcing a new reference when the block was rebuilt makes the attribute and
                    // geometry reflect the new block definition.
                    update = true;
                    EditorEntities.Remove(blockReference);
                }
            }
            else
            {
                update = true;
            }

            // A label seen for the first time also takes this path, because update was set in the
            // else branch.
            if (update)
            {
                // update
                blockReference = new BlockReference(center, BlockKey, 0);
                blockReference.Attributes.Add(GridLabelValueKey, label);
                entities.Add(blockReference);
                cache[label] = blockReference;
            }
        }

        /// <summary>
        /// Places one label per vertical line with a non-empty label, beyond the top or bottom of
        /// the workspace. Example: TextHeight 1, overall dimensions visible, edge extension 2,
        /// labels at Top, workspace MaxY 20. The center is at Y 20+8+1.5 = 29.5. The circle radius
        /// is 1.5, so its lower edge at 28 meets the line's end from GetGridSegment.
        /// </summary>
        private void RenderVerticalGridLabels(List<IGridRendererRenderData> renderData)
        {
            var verticalGridLines = renderData.Where(item => !item.IsHorizontal).ToList();

            // only vertical lines that exist in Existing model (that's why extra dimensions for vertical lines are calculated)

            verticalGridLines = verticalGridLines.Where(item => item == verticalGridLines.First() || item.Spacing > 0).ToList();


            // Stale labels are removed before the early return, so an empty line list still clears
            // old labels.
            CleanupLabels(verticalLabelsCache, verticalGridLines);

            if (verticalGridLines.Count < 1)
            {
                return;
            }

            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var parameters = GetGridLabelSizeParameters();
            var edgeExtension = EdgeExtensionVertical;
            var labelsAtTop = VerticalLabelsLocation == GridRendererVerticalLocation.Top;
            // Reference edge: MaxY for labels at Top, MinY for Bottom.
            var w = labelsAtTop ? workspaceBb.MaxY : workspaceBb.MinY;
            HashSet<Entity> entities = new HashSet<Entity>();
            // Same 6 versus 4 text-height spacing as GetGridSegment, so labels stay in line with
            // the ends of the lines.
            var totalOffset = parameters.TextHeight *
                              (TotalVerticalDimensionsAreVisible ? 6 : 4) + edgeExtension;
            foreach (var dimension in verticalGridLines)
            {
                if (IsLabelEmpty(dimension))
                {
                    continue;
                }
                // 1.5 text heights, matching the circle radius set in GenerateBlocks, so the
                // circle edge touches the line's end.
                var offset = parameters.TextHeight * 1.5;
                // Centers start above the top edge and are moved below the bottom edge when labels
                // are not at Top.
                var center = new Point3D(dimension.Location, w + totalOffset + offset);
                if (!labelsAtTop)
                {
                    center.Y = w - totalOffset - offset;
                }

                AddOrUpdateLabel(verticalLabelsCache, center, dimension.Label, entities);
            }

            AddRange(entities, GridLabelsLayer);
        }

        /// <summary>
        /// Horizontal counterpart of RenderVerticalGridLabels; labels sit left of MinX or right of
        /// MaxX using the horizontal edge extension and overall-dimension visibility.
        /// </summary>
        private void RenderHorizontalGridLabels(List<IGridRendererRenderData> renderData)
        {
            var horizontalLines = renderData.Where(item => item.IsHorizontal).ToList();
            // only horizontal lines that exist in Existing model (that's why extra dimensions for horizontal lines are calculated)

            horizontalLines = horizontalLines.Where(item => item == horizontalLines.First() || item.Spacing > 0).ToList();

            // Stale labels are cleared before the empty-list check, for the same reason as in the
            // vertical version.
            CleanupLabels(horizontalLabelsCache, horizontalLines);

            if (horizontalLines.Count < 1)
            {
                return;
            }

            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var parameters = GetGridLabelSizeParameters();
            var edgeExtension = EdgeExtensionHorizontal;
            var labelAtLeft = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left;
            var w = labelAtLeft ? workspaceBb.MinX : workspaceBb.MaxX;
            var offset = parameters.TextHeight * 1.5;
            var entities = new HashSet<Entity>();
            var totalOffset = parameters.TextHeight *
                              (TotalHorizontalDimensionsAreVisible ? 6 : 4) + edgeExtension;
            foreach (var dimension in horizontalLines)
            {
                if (IsLabelEmpty(dimension))
                {
                    continue;
                }
                // Starts left of the workspace and is moved to the right when labels are not on
                // the Left.
                var center = new Point3D(w - totalOffset - offset, dimension.Location);
                if (!labelAtLeft)
                {
                    center.X = w + totalOffset + offset;
                }

                AddOrUpdateLabel(horizontalLabelsCache, center, dimension.Label, entities);
            }

            AddRange(entities, GridLabelsLayer);
        }

        /// <summary>
        /// Adds a filled 30-sided polygon approximating a circle and its outline to sink. The fill
        /// uses the white label material at Z 0, and the outline uses the grid line color and
        /// thickness at Z 0.001 with a higher VisualOrder, so it sits just above the fill.
        /// </summary>
        private void CreateLabelCircle(Point3D center, double radius, IList<Entity> sink)
        {
            // The caller's point is cloned so that forcing Z to 0 does not change it.
            center = (Point3D)center.Clone();
            center.Z = 0;
            Point3D[] ptsContour =
                EyeshotHelper.ConstructRegularPolygon(center, radius, 30).ToArray();
            var mesh = Mesh.CreatePlanar(Plane.XY, ptsContour);
            mesh = new CustomMeshEntity(mesh.Vertices, mesh.Triangles) { Blend = true, VisualOrder = 0 };
            mesh.LineWeightMethod = colorMethodType.byLayer;
            mesh.MaterialName = GridLabelsMaterial;
            mesh.LayerName = GridLabelsLayer;
            mesh.ApplyMaterial(GridLabelsMaterial, textureMappingType.Default, 1, 1);
            mesh.EdgeStyle = GMesh.edgeStyleType.None;
            mesh.ColorMethod = colorMethodType.byLayer;
            mesh.LightWeight = true;
            // The contour gets its own copies of the points, so raising their Z does not move the
            // mesh vertices.
            ptsContour = ptsContour.Select(point => (Point3D)point.Clone()).ToArray();
            ptsContour.ForEach(item => item.Z = 0.001);
            // The color and weight given here apply only if the by-layer methods are not in
            // effect; the layer settings take over otherwise.
            var contour = new CustomLinearPath(ptsContour)
            {
                Color = settings.GridLinesColor.Convert(),
                ColorMethod = colorMethodType.byLayer,
                LineWeightMethod = colorMethodType.byLayer,
                LineWeight = settings.LineThicknessValue,
                LineTypeMethod = colorMethodType.byLayer,
                VisualOrder = 0.001
            };

            sink.Add(mesh);
            sink.Add(contour);
        }

        /// <summary>
        /// Creates the label attribute with placeholder text "?", centered on the block origin. Z
        /// is lifted to 0.001, or to a hundred-thousandth of the larger side of the dimension box,
        /// for example 0.0005 for a 50-unit grid.
        /// </summary>
        private Attribute CreateLabelEntity(Point3D center, DimParameters parameters)
        {
            // Changes the caller's point. GenerateBlocks then passes the same point to
            // CreateLabelCircle, which clones it and resets Z, so the circle stays at 0.
            center.Z = DimensionBoundingBox == null ? 0.001 : Math.Max(DimensionBoundingBox.Width, DimensionBoundingBox.Height) / 100000.0;

            // Each label reference gets its own text through the attribute of this tag; "?" shows
            // only where no value is set.
            return new Attribute(Plane.XY, center, GridLabelValueKey, "?", parameters.TextHeight)
            {
                Color = settings.LabelColor.Convert(),
                ColorMethod = colorMethodType.byLayer,
                StyleName = GridLabelAndDimensionStyle,
                Alignment = Text.alignmentType.MiddleCenter
            };
        }

        /// <summary>
        ///     Based on grid labels size prepare reusable block.
        /// </summary>
        private void GenerateBlocks()
        {
            // The block is rebuilt when a setting that affects labels changed, or when no block of
            // this name exists yet.
            if (requiresBlockLabelUpdate || !EditorBlocks.Contains(BlockKey))
            {
                var block = new Block(BlockKey);
                var labelParameters = GetGridLabelSizeParameters();
                // Named diameter but passed to CreateLabelCircle as the radius: 1.5 text heights,
                // the same value used for label offsets.
                var diameter = labelParameters.TextHeight * 1.5;
                // A zero size, which happens when the workspace has no extent or LabelSize is 0,
                // leaves the existing block as it is.
                if (diameter <= 0)
                {
                    return;
                }

                var center = new Point3D();
                // The attribute goes in before the circle, so the block's entity list holds the
                // text first.
                block.Entities.Add(CreateLabelEntity(center, labelParameters));
                // The mesh and outline are written straight into the block's entity list.
                CreateLabelCircle(center, diameter, block.Entities);

                EditorBlocks.AddOrReplace(block);
            }
        }

        /// <summary>
        /// Removes cache entries, and their editor entities, whose keys were not recorded in
        /// keyCache during the current pass; for dimensions the separate text is removed as well.
        /// </summary>
        private void CleanupInvalidCacheItems<TEntity>(FastDuplicateCache<Point3D, TEntity> cache, FastDuplicateCache<Point3D, Point3D> keyCache) where TEntity : Entity
        {
            List<Point3D> invalidKeys = new List<Point3D>();
            // Keys are gathered first and removed after the loop, so the cache is not modified
            // while its keys are being enumerated.
            foreach (var key in cache.Keys)
            {
                // invalidate unused
                if (!keyCache.ContainsKey(key))
                {
                    invalidKeys.Add(key);
                    var entity = cache.Get(key);
                    if (entity != null)
                    {
                        EditorEntities.Remove(entity);
                        // Dimensions draw their value as a separate Text entity, so it is removed
                        // explicitly to leave no orphaned text in the editor.
                        if (entity is CustomLinearDim { CustomText: not null } dim)
                        {
                            EditorEntities.Remove(dim.CustomText);
                        }
                    }

                }
            }

            invalidKeys.ForEach(item => cache.Remove(item));
        }

        /// <summary>
        /// Variant that builds the valid keys from the items through pointUpdater, which sets the
        /// single coordinate used as key. Only the cached entity itself is removed; there is no
        /// text to clean up.
        /// </summary>
        private void CleanupInvalidCacheItems<TEntity, TItem>(FastDuplicateCache<Point3D, TEntity> cache, IEnumerable<TItem> gridLines,
            Action<TItem, Point3D> pointUpdater) where TEntity : Entity
        {
            FastDuplicateCache<Point3D, Point3D> keys = new FastDuplicateCache<Point3D, Point3D>(PointComparer.Instance);
            foreach (var gridLine in gridLines)
            {
                var key = new Point3D();
                // The updater writes into a fresh zero point, giving keys such as (X, 0) that
                // match the line caches.
                pointUpdater(gridLine, key);
                keys.Add(key, key);
            }
            var invalidKeys = new List<Point3D>();
            foreach (var key in cache.Keys)
            {
                // invalidate unused
                if (!keys.ContainsKey(key))
                {
                    invalidKeys.Add(key);
                    var entity = cache.Get(key);
                    if (entity != null)
                    {
                        EditorEntities.Remove(entity);
                    }

                }
            }

            invalidKeys.ForEach(item => cache.Remove(item));
        }

        /// <summary>
        /// Removes everything on the grid layer and empties both line caches.
        /// </summary>
        private void RemoveAllLines()
        {
            EditorEntities.RemoveWhere(item => item.LayerName == GridLayer);
            verticalLinesCache.Clear();
            horizontalLinesCache.Clear();
        }

        /// <summary>
        /// First prunes cached lines whose location is no longer among the kept lines (the first of
        /// each direction plus those with positive Spacing). It then updates the grid layer's color
        /// and weight and walks every segment in GridSegments. A cached line whose geometry and
        /// style still match is kept with refreshed EntityData; any other is removed and recreated
        /// with ApplyStyle.
        /// </summary>
        private void RenderGridLineEntities(List<IGridRendererRenderData> renderData)
        {
            var vertical = renderData.Where(item => !item.IsHorizontal).ToList();

            // only vertical lines that exist in Existing model (that's why extra dimensions for vertical lines are calculated)



            var horizontal = renderData.Where(item => item.IsHorizontal).ToList();
            // only horizontal lines that exist in Existing model (that's why extra dimensions for horizontal lines are calculated)
            CleanupInvalidCacheItems(verticalLinesCache, vertical.Where(item => item == vertical.First() || item.Spacing > 0),
                (model, d) => d.X = model.Location);
            CleanupInvalidCacheItems(horizontalLinesCache, horizontal.Where(item => item == horizontal.First() || item.Spacing > 0),
                (model, d) => d.Y = model.Location);
            // The layer's color and weight are updated before the loop, because the by-layer lines
            // below take them from the layer and the comparison reads gridLayer.Color.
            var gridLayer = EditorLayers[GridLayer];
            gridLayer.Color = settings.GridLinesColor.Convert();
            gridLayer.LineWeight = settings.LineThicknessValue;
            var lines = new List<Entity>();
            // Walks the segments made by RegenerateGridSegments, so the drawn lines follow the
            // shared map rather than the filtered lists above.
            foreach (var item in gridRendererSharedData.GridSegments)
            {
                var segment = item.Value;
                var gridLine = item.Key;
                // The same (0, Y) or (X, 0) form as the cleanup callbacks, so both sides look up
                // the same entries.
                var key = gridLine.IsHorizontal ? new Point3D(0d, gridLine.Location) : new Point3D(gridLine.Location, 0d);
                var cache = gridLine.IsHorizontal ? horizontalLinesCache : verticalLinesCache;
                var line = cache.Get(key);
                var start = new Point3D(segment.StartPoint.X, segment.StartPoint.Y);
                var end = new Point3D(segment.EndPoint.X, segment.EndPoint.Y);
                var stipple = settings.EffectiveLineStipple;
                var selected = gridRendererSharedData.SelectedObjects.Contains(gridLine);
                // A cached line is kept only if nothing differs. A selected line carries
                // SelectionColor, which differs from the layer color, so it is rebuilt on each
                // Render.
                if (line != null)
                {
                    var lineWeight = GetGridLineThickness(selected);
                    // End points are compared with Z 0, so a line raised to GridZ by ApplyStyle
                    // also counts as changed here.
                    if (line.StartPoint != start || line.EndPoint != end || line.Stipple != stipple ||
                        line.LineWeight != lineWeight || line.Color != gridLayer.Color)
                    {
                        // update
                        EditorEntities.Remove(line);
                        cache.Remove(key);
                    }
                    else
                    {
                        // EntityData is refreshed so Invalidate looks up the current render data
                        // object when checking selection.
                        line.EntityData = gridLine;
                        continue;
                    }
                }

                // The by-layer methods let layer color and weight changes apply, while ApplyStyle
                // still sets the per-entity values.
                line = new CustomLineEntity(start, end, stipple)
                {
                    EntityData = gridLine,
                    LineWeightMethod = colorMethodType.byLayer,
                    ColorMethod = colorMethodType.byLayer
                };
                ApplyStyle(line, selected);
                lines.Add(line);
                cache.Add(key, line);
            }

            AddRange(lines, GridLayer);
        }

        /// <summary>
        /// Converts a length from the model's length unit to feet, so symbol sizing is computed on
        /// a scale that does not depend on the unit.
        /// </summary>
        private static double ConvertLabelSizeParameters(DimensionStructureSystem dimensionStructure,
            double currentValue)
        {
            var converter = new Units.LengthConverter();
            return converter.Convert(dimensionStructure, DimensionStructureSystem.Foot, currentValue);
        }

        /// <summary>
        /// Captures this pass's settings and sets requiresBlockLabelUpdate when label color, grid
        /// color, line thickness, edge extensions, label positions, label size, dimension box size
        /// or workspace size changed since the last call. The first call always sets it.
        /// </summary>
        private void InitializeSettings()
        {
            // Changes related to possible label - detail changes
            settings = GridRendererLineSettings;
            // Each later assignment ORs in its own test, so a change found by any test keeps the
            // flag true.
            requiresBlockLabelUpdate = previousSettings == null || previousSettings.LabelColor != settings.LabelColor
                || previousSettings.GridLinesColor != settings.GridLinesColor || previousEdgeExtensionVertical != EdgeExtensionVertical || previousEdgeExtensionHorizontal != EdgeExtensionHorizontal
                || previousSettings.LineThickness != settings.LineThickness;
            requiresBlockLabelUpdate = requiresBlockLabelUpdate || previousSettings == null
                || previousVerticalLabelsLocation != VerticalLabelsLocation
                || previousHorizontalLabelsLocation != HorizontalLabelsLocation
                ;
            // Snapshots are clones, so later changes made directly to the shared settings object
            // are still detected on the next call.
            previousSettings = settings.Clone();
            previousEdgeExtensionVertical = EdgeExtensionVertical;
            previousEdgeExtensionHorizontal = EdgeExtensionHorizontal;
            previousHorizontalLabelsLocation = HorizontalLabelsLocation;
            previousVerticalLabelsLocation = VerticalLabelsLocation;
            var renderOptions = GridRendererOptions;
            requiresBlockLabelUpdate = requiresBlockLabelUpdate ||
                                       previousRenderOptions == null ||
                                       previousRenderOptions.LabelSize != renderOptions.LabelSize;

            // Options are copied into a fresh instance for the same reason.
            previousRenderOptions = new GridRendererOptions();
            renderOptions.CopyTo(previousRenderOptions);

            // Initialize runs after CalculateBoundingBox, so this is already the current pass's
            // box; VirtualGridBox is used only while it is null.
            var gridSize = DimensionBoundingBox ?? VirtualGridBox;
            requiresBlockLabelUpdate = previousGridSize == null
                || requiresBlockLabelUpdate
                || previousGridSize.Width != gridSize.Width
                || previousGridSize.Height != gridSize.Height;
            previousGridSize = gridSize;

            // Uses the same workspace box as all the sizing methods, so any change that resizes
            // the labels also triggers a rebuild.
            var workspaceBb = GetWorkspaceBoundingBox(GetGridBoundingBox());
            requiresBlockLabelUpdate = requiresBlockLabelUpdate ||
                                       previousWorkspaceBb == null ||
                                       previousWorkspaceBb.Width != workspaceBb.Width ||
                                       previousWorkspaceBb.Height != workspaceBb.Height;

            previousWorkspaceBb = workspaceBb;
        }

        /// <summary>
        /// Text height is the symbol size scaled by LabelSize as a percentage, then by 0.8; the
        /// arrowhead is 0.9 of that. Example: symbol size 1 and LabelSize 100 give text 0.8 and
        /// arrowhead 0.72.
        /// </summary>
        private DimParameters GetBaseDimParameters()
        {
            var gridBb =
                GetWorkspaceBoundingBox(GetGridBoundingBox());
            var dimReferenceSize = CalculateSymbolSize(gridBb);
            // LabelSize is a percentage, so 50 halves every label and dimension size.
            dimReferenceSize = dimReferenceSize * GridRendererOptions.LabelSize / 100;
            dimReferenceSize *= 0.8;
            var arrowHeadSize = 0.9 * dimReferenceSize;
            return new DimParameters { TextHeight = dimReferenceSize, ArrowHeadSize = arrowHeadSize };
        }

        /// <summary>
        /// Adds offsets of edge extension plus one text height; this variant is used for the
        /// horizontal spacing dimensions.
        /// </summary>
        private DimParameters GetDimLabelSizeParameters()
        {
            var parameters = GetBaseDimParameters();
            parameters.OffsetVertical = EdgeExtensionVertical + parameters.TextHeight;
            parameters.OffsetHorizontal = EdgeExtensionHorizontal + parameters.TextHeight;
            return parameters;
        }

        /// <summary>
        /// Like GetDimLabelSizeParameters but adds the arrowhead size to the offsets; it provides
        /// the text height for label circles, label placement and segment margins.
        /// </summary>
        private DimParameters GetGridLabelSizeParameters()
        {
            var parameters = GetBaseDimParameters();
            parameters.OffsetVertical = EdgeExtensionVertical + parameters.TextHeight + parameters.ArrowHeadSize;
            parameters.OffsetHorizontal = EdgeExtensionHorizontal + parameters.TextHeight + parameters.ArrowHeadSize;
            return parameters;
        }

        /// <summary>
        /// Label-size parameters with MiddleCenter alignment, used by the vertical spacing
        /// dimensions and the overall dimensions.
        /// </summary>
        private DimParameters GetDimsParameters()
        {
            var parameters = GetDimLabelSizeParameters();
            parameters.Alignment = Text.alignmentType.MiddleCenter;
            return parameters;
        }

        /// <summary>
        /// Uses the shared data's length unit and the default 0.045 multiplier.
        /// </summary>
        private double CalculateSymbolSize(BoundingBoxData gridBox, double multiplier = 0.045)
        {
            return CalculateSymbolSize(gridRendererSharedData.DimensionStructure, gridBox, multiplier);
        }

        /// <summary>
        /// Grows with the workspace size raised to the power 0.75 in feet, then converts back to
        /// model units through coeff. Example with the foot as unit: a 16-unit workspace gives
        /// 0.045 × 8 × 1 = 0.36.
        /// </summary>
        private double CalculateSymbolSize(DimensionStructureSystem model, BoundingBoxData gridBox,
            double multiplier = 0.045)
        {
            var dimension = CalculateDimension(gridBox);
            var dimensionTranslatedToFoot = ConvertLabelSizeParameters(model, dimension);
            // A zero workspace would make the ratio 0/0, so coeff is 1 and the result is 0, which
            // GenerateBlocks treats as "no block".
            var coeff = !dimension.Equals(0) ? dimension / dimensionTranslatedToFoot : 1;
            return multiplier * Math.Pow(dimensionTranslatedToFoot, 0.75) * coeff;
        }


        #endregion
        #region Total Dimensions

        /// <summary>
        /// Shown only when grid and dimensions are both on and there are at least three vertical
        /// dimension lines, meaning two or more spacing dimensions. These overall dimensions run
        /// horizontally.
        /// </summary>
        protected bool TotalVerticalDimensionsAreVisible =>
            GridRendererOptions.ShowGrid &&
            GridRendererOptions.ShowGridDimensions &&
            verticalDimensionGridLines.Count > 2;

        /// <summary>
        /// Same rule for horizontal dimension lines; that overall dimension runs vertically.
        /// </summary>
        protected bool TotalHorizontalDimensionsAreVisible =>
            GridRendererOptions.ShowGrid && 
            GridRendererOptions.ShowGridDimensions &&
            horizontalDimensionGridLines.Count > 2;

        /// <summary>
        /// Deletes all overall dimensions and, when grid and dimensions are shown, recreates them
        /// against a box that covers the workspace and every line location.
        /// </summary>
        private void InvalidateTotalDimensions(List<IGridRendererRenderData> renderData)
        {
            // Nothing is cached for overall dimensions, so removing them first prevents duplicates
            // on each Render.
            EditorEntities.RemoveWhere(entity => entity.LayerName == TotalDimensionsLayer);
            if (GridRendererOptions.ShowGrid && GridRendererOptions.ShowGridDimensions)
            {
                var dimBoundingBox = GetTotalDimensionBoundingBox(renderData);
                var dimParameters = GetDimsParameters();
                var color = settings.DimensionsLabelColor.Convert();

                if (TotalVerticalDimensionsAreVisible)
                {
                    AddHorizontalTotalDimension(dimParameters, color, dimBoundingBox, verticalDimensionGridLines);
                }

                if (TotalHorizontalDimensionsAreVisible)
                {
                    AddVerticalTotalDimension(dimParameters, color, dimBoundingBox, horizontalDimensionGridLines);
                }
            }
        }

        /// <summary>
        /// Adds up the displayed spacing values so the overall figure equals the sum of the numbers
        /// shown on the spacing dimensions. Example: two spacings of 3.333 shown as "3.33" give
        /// 6.66 rather than 6.666. When a display value does not parse as a number, the formatter's
        /// Round value is added instead.
        /// </summary>
        private double CalculateTotalDimensionValue(IReadOnlyList<IGridRendererRenderData> grids)
        {
            var resultNumber = 0.0;
            for (var i = 1; i < grids.Count; i++)
            {
                var dimension = grids[i].Location - grids[i - 1].Location;
                // Parsing uses the current culture, the same culture CreateDisplayValue would use
                // for its number format.
                var valueExists =
                    double.TryParse(dimensionValueFormat.CreateDisplayValue(dimension), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out var parsedValue);
                if (valueExists)
                {
                    resultNumber += parsedValue;
                }
                else
                {
                    resultNumber += dimensionValueFormat.Round(dimension);
                }
            }

            // The absolute value keeps the total positive when the lines are in descending order.
            return Math.Abs(resultNumber);
        }

        /// <summary>
        /// Draws the overall dimension across vertical lines, corner to corner along the top edge
        /// when vertical labels are at Top and along the bottom edge otherwise. It is skipped for
        /// two or fewer lines.
        /// </summary>
        private void AddHorizontalTotalDimension(DimParameters parameters, Color color,
                BoundingBoxDataLight workspace, IReadOnlyList<IGridRendererRenderData> grids)
        {
            if (grids.Count <= 2)
            {
                return;
            }

            var p1 = new Point3D(workspace.MinX, workspace.MaxY);
            var p2 = new Point3D(workspace.MaxX, workspace.MaxY);
            var p3 = new Point3D(workspace.MinX, workspace.MinY);
            var p4 = new Point3D(workspace.MaxX, workspace.MinY);

            // from and to share a Y, which CreateTotalDimensionArrow uses to detect a horizontal
            // dimension.
            var from = VerticalLabelsLocation == GridRendererVerticalLocation.Top ? p1 : p3;
            var to = VerticalLabelsLocation == GridRendererVerticalLocation.Top ? p2 : p4;
            var dim = CreateTotalDimensionArrow(from, to, parameters, color, CalculateTotalDimensionValue(grids));

            EditorEntities.Add(dim, TotalDimensionsLayer);
            EditorEntities.Add(dim.CustomText, TotalDimensionsLayer);
        }

        /// <summary>
        /// Draws the overall dimension across horizontal lines, from the bottom corner to the top
        /// corner on the left edge when labels are on the Left and on the right edge otherwise.
        /// </summary>
        private void AddVerticalTotalDimension(DimParameters parameters, Color color,
                BoundingBoxDataLight workspace, IReadOnlyList<IGridRendererRenderData> grids)
        {
            if (grids.Count <= 2)
            {
                return;
            }

            var p1 = new Point3D(workspace.MinX, workspace.MaxY);
            var p2 = new Point3D(workspace.MaxX, workspace.MaxY);
            var p3 = new Point3D(workspace.MinX, workspace.MinY);
            var p4 = new Point3D(workspace.MaxX, workspace.MinY);

            var from = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left ? p3 : p4;
            var to = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left ? p1 : p2;
            var dim = CreateTotalDimensionArrow(from, to, parameters, color, CalculateTotalDimensionValue(grids));

            EditorEntities.Add(dim, TotalDimensionsLayer);
            EditorEntities.Add(dim.CustomText, TotalDimensionsLayer);
        }

        /// <summary>
        /// Puts the text at the middle of from–to along the dimension's direction, taking the other
        /// coordinate from the arrow position.
        /// </summary>
        private Point3D GetTextPosition(Point3D from, Point3D to, Point3D arrowPosition)
        {
            var isHorizontal = PointsConverter.IsNear(from.Y, to.Y);
            // [from] and [to] are on the horizontal line
            var linePosition = from + 0.5 * Vector3D.Subtract(to, from);
            if (isHorizontal)
            {
                return new Point3D(linePosition.X, arrowPosition.Y);
            }
            else
            {
                return new Point3D(arrowPosition.X, linePosition.Y);
            }
        }

        /// <summary>
        /// Midpoint of the workspace edge on the label side: top or bottom for horizontal
        /// dimensions, left or right for vertical ones. The corners come from the workspace box,
        /// not from the wider overall-dimension box.
        /// </summary>
        private Point3D GetArrowPosition(BoundingBoxData workspace, bool isHorizontal)
        {
            var p1 = new Point3D(workspace.MinX, workspace.MaxY);
            var p2 = new Point3D(workspace.MaxX, workspace.MaxY);
            var p3 = new Point3D(workspace.MinX, workspace.MinY);
            var p4 = new Point3D(workspace.MaxX, workspace.MinY);
            if (isHorizontal)
            {
                var from = VerticalLabelsLocation == GridRendererVerticalLocation.Top ? p1 : p3;
                var to = VerticalLabelsLocation == GridRendererVerticalLocation.Top ? p2 : p4;
                return from + 0.5 * Vector3D.Subtract(to, from);
            }
            else
            {
                var from = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left ? p3 : p4;
                var to = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left ? p1: p2;
                return from + 0.5 * Vector3D.Subtract(to, from);
            }
        }

        private CustomLinearDim CreateTotalDimensionArrow(Point3D from, Point3D to, DimParameters parameters, Color color, double dimensionValue)
        {
            var isHorizontal = PointsConverter.IsNear(from.Y, to.Y);
            var dimValue = FormatDimensionText(dimensionValue);
            var gridBox = GetWorkspaceBoundingBox(GetGridBoundingBox());
            // Horizontal dimensions are measured in Plane.XY and vertical ones in Plane.YX.
            var drawingPlane = isHorizontal ? Plane.XY : Plane.YX;
            var edgeExtension = isHorizontal ? EdgeExtensionVertical : EdgeExtensionHorizontal;
            var offsetDirection = GetOffsetDirection(isHorizontal);
            // Scaling the unit direction from GetOffsetDirection gives the outward shift on the
            // label side.
            var offsetVector = (parameters.TextHeight * 4) * offsetDirection + edgeExtension * offsetDirection;
            var textOffsetVector = 0.25 * parameters.TextHeight * offsetDirection;
            var arrowPosition = GetArrowPosition(gridBox, isHorizontal) + offsetVector;
            var textPosition = GetTextPosition(from, to, arrowPosition) + textOffsetVector;

            var arrowSize = parameters.ArrowHeadSize / 3;
            var textAlignment = GetTextAlign(isHorizontal);
            var entity = new CustomLinearDim(drawingPlane, from, to, arrowPosition, parameters.TextHeight)
            {
                ArrowheadSize = parameters.ArrowHeadSize,
                Alignment = parameters.Alignment,
                ColorMethod = colorMethodType.byLayer,
                Color = color,
                RegenMode = regenType.CompileOnly,
                LayerName = DimensionsLayer,
                ShowExtLine1 = false,
                ShowExtLine2 = false,
                ExtLineExt = arrowSize,
                TextOverride = " ",
                StyleName = GridLabelAndDimensionStyle,
                TextLocation = elementPositionType.Between,
                ArrowsLocation = elementPositionType.Between
            };

            var customText = new Text(textPosition, dimValue, parameters.TextHeight, textAlignment)
            {
                StyleName = GridLabelAndDimensionStyle,
                Color = settings.DimensionsLabelColor.Convert(),
                ColorMethod = colorMethodType.byLayer,
            };

            if (!isHorizontal)
            {
                customText.Rotate(Math.PI / 2, Vector3D.AxisZ, textPosition);
            }

            entity.CustomText = customText;

            return entity;
        }

        /// <summary>
        /// Builds a box from the workspace corners plus one point per line, placed at the line's
        /// location on the workspace's min edge. The result also covers lines that lie outside the
        /// workspace.
        /// </summary>
        private BoundingBoxData GetTotalDimensionBoundingBox(List<IGridRendererRenderData> renderData)
        {
            var extendedPoints = new List<Point>();
            var workspaceBox = GetWorkspaceBoundingBox(GetGridBoundingBox());
            var xPosInWorkspace = workspaceBox.MinX;
            var yPosInWorkspace = workspaceBox.MinY;
            // The corners make sure the box is never smaller than the workspace, even with no
            // render data.
            extendedPoints.AddRange(workspaceBox.Points);
            var horizontalPoints = renderData
                .Where(gridLine => gridLine.IsHorizontal)
                .Select(gridLine => new Point(xPosInWorkspace, gridLine.Location));
            var verticalPoints = renderData
                .Where(gridLine => !gridLine.IsHorizontal)
                .Select(gridLine => new Point(gridLine.Location, yPosInWorkspace));
            extendedPoints.AddRange(horizontalPoints);
            extendedPoints.AddRange(verticalPoints);

            return new BoundingBoxData(extendedPoints);
        }

        /// <summary>
        /// Unit vector toward the label side: +Y or -Y for horizontal dimensions (labels at Top or
        /// Bottom), -X or +X for vertical ones (labels on the Left or Right).
        /// </summary>
        private Point3D GetOffsetDirection(bool isHorizontal)
        {
            if (isHorizontal)
            {
                var xEqualsZero = VerticalLabelsLocation == GridRendererVerticalLocation.Top;
                return new Point3D(0, 1) * (xEqualsZero ? 1 : -1);
            }
            else
            {
                var yEqualsZero = HorizontalLabelsLocation == GridRendererHorizontalLocation.Left;
                return new Point3D(1, 0) * (yEqualsZero ? -1 : 1);
            }
        }

        /// <summary>
        /// BaselineCenter when labels are at Top or on the Left, BottomCenter otherwise, chosen by
        /// the same location setting as the offset direction.
        /// </summary>
        private Text.alignmentType GetTextAlign(bool isHorizontal)
        {
            if (isHorizontal)
            {
                return VerticalLabelsLocation == GridRendererVerticalLocation.Top
                    ? Text.alignmentType.BaselineCenter
                    : Text.alignmentType.BottomCenter;
            }
            else
            {
                return HorizontalLabelsLocation == GridRendererHorizontalLocation.Left
                    ? Text.alignmentType.BaselineCenter
                    : Text.alignmentType.BottomCenter;
            }
        }

        /// <summary>
        /// Removes only the overall dimensions; spacing dimensions and their cache stay as they
        /// are.
        /// </summary>
        private void RemoveTotalDimensions()
        {
            EditorEntities.RemoveWhere(entity => entity.LayerName == TotalDimensionsLayer);
        }
        #endregion
    }
}
