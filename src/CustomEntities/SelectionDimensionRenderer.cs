/*
 * Draws a dimension for the bounding box of the current selection: a horizontal line under the box
 * for its width and a vertical line to its right for its height, each with short end ticks. Update
 * rebuilds these lines only when the selection qualifies, lies within unit-dependent coordinate
 * and size limits, and its box or the label size setting has changed since the last build. Offsets
 * and tick lengths scale with the DimensionBoundingBox of the EditorMessage passed in. The built
 * entities are kept in a list so they can be removed from the editor on the next rebuild or clear.
 */
namespace CustomEntities
{
    using System.Linq;
    using System.Drawing;
    using System.Collections.Generic;
    using devDept.Eyeshot.Entities;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Editor.Select.Core;
    using MeldaZa.Products.Wall.Viewports.Rendering;
    using MeldaZa.CoreAssets.Wall.Core.Rendering;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
    using devDept.Geometry;
    using App.Contours;
    using App.Diagrams;
    using EditorSupport;
    using Palettes;
    using PlateDesign;
    using System;

    /// <summary>
    /// Provides rendering functionalities for displaying the dimensions of the current selection.
    /// </summary>
    internal sealed class SelectionDimensionRenderer : BaseRenderer, DynamicDimensionsRendererBase
    {
        /// <summary>
        /// Supplies the DimensionBoundingBox that sets the scale of the dimension offsets and tick
        /// lengths.
        /// </summary>
        private readonly EditorMessage boundingBoxObject;
        /// <summary>
        /// Entities currently added to the editor for this dimension; ClearEntities removes exactly
        /// these.
        /// </summary>
        private readonly List<Entity> entities = new List<Entity>();
        /// <summary>
        /// Box and label size from the last rebuild; Update skips rebuilding when both still match
        /// and entities exist.
        /// </summary>
        private BoundingBoxData cachedBoundingBox;
        private int cachedLabelsSizePercentage;

        public SelectionDimensionRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, EditorMessage boundingBoxObject)
            : base(projectContext, editorContext, null)
        {
            this.boundingBoxObject = boundingBoxObject;
        }

        protected SelectionManager Selection => EditorContext?.Selection;
        protected RenderStyle Parameters => new RenderStyle();

        /// <summary>
        /// Renders the dimensions of the current selection in the viewport.
        /// </summary>
        public void Update()
        {
            // Without a qualifying selection, any previously drawn dimension is removed.
            if (!HasSelection(Selection))
            {
                ClearEntities();
                return;
            }

            // The coordinate limit, taken from the lower bound, and the size limit, taken from the
            // upper bound, both depend on the project's dimension units.
            var maxDimension = DesignDefaults.GetLengthLowerBound(ProjectContext.Model.Units.DimensionStructure);
            var maxWidth = DesignDefaults.GetLengthUpperBound(ProjectContext.Model.Units.DimensionStructure);
            var boundingBox = GetSelectionBox(Selection);
            var entitiesExit = entities.Any();

            // If any box edge lies beyond the coordinate limit, or the width or height exceeds the
            // size limit, Update returns and leaves whatever was drawn before in place.
            if (Math.Abs(boundingBox.MaxX) > maxDimension ||
                Math.Abs(boundingBox.MinX) > maxDimension ||
                Math.Abs(boundingBox.MinY) > maxDimension ||
                Math.Abs(boundingBox.MaxY) > maxDimension ||
                Math.Abs(boundingBox.Width) > maxWidth ||
                Math.Abs(boundingBox.Height) > maxWidth)
            {
                return;
            }

            // Example: if the selection box is the same, LabelsSize is still 100 and entities
            // exist, nothing is rebuilt; a change in either value clears and redraws.
            if (entitiesExit && cachedBoundingBox != null && cachedBoundingBox.IsEqual(boundingBox) &&
                cachedLabelsSizePercentage == Settings.GeneralSettings.LabelsSize)
            {
                return;
            }

            ClearEntities();
            // The cache is stored before rendering, so the next call compares against this box and
            // label size.
            cachedBoundingBox = boundingBox;
            cachedLabelsSizePercentage = Settings.GeneralSettings.LabelsSize;

            // The width dimension runs along the bottom edge from bottom-left to bottom-right, and
            // the height dimension along the right edge from bottom-right to top-right, both
            // placed at z = 0.
            if (SelectionBoundsRenderer.IsDimensionVisible(ProjectContext, boundingBox.Width))
            {
                var leftPoint = Converter.ConvertD3D(boundingBox.BottomLeft, 0);
                var rightPoint = Converter.ConvertD3D(boundingBox.BottomRight, 0);
                RenderDynamicHorizontalAndVertical(leftPoint, rightPoint, isRow: true);
            }

            if (SelectionBoundsRenderer.IsDimensionVisible(ProjectContext, boundingBox.Height))
            {
                var topPoint = Converter.ConvertD3D(boundingBox.BottomRight, 0);
                var bottomPoint = Converter.ConvertD3D(boundingBox.TopRight, 0);
                RenderDynamicHorizontalAndVertical(topPoint, bottomPoint, isRow: false);
            }

            // Entities are added once, after both dimensions are built, so they reach the dynamic
            // dimensions layer together.
            AddEntitiesToEditor();
        }


        public static bool HasSelection(SelectionManager selection)
        {
            // A lone selected node does not qualify: a slab, a linear object or at least two nodes
            // are needed. For example, one node alone gives false and two nodes give true.
            if (!selection.HasAnySelection()) return false;

            var selectedNodes = selection.Nodes.SelectedObjects;
            return
                   selection.Slabs.SelectedObjects.Any() ||
                   selectedNodes.Count > 1 ||
                   selection.LinearObjects.SelectedObjects.Any();
        }

        public static Point3D ComputeOffset(SelectionManager selection, EditorContext2 editorContext, bool isRow)
        {
            // Lifts the dimension by the small text offset in z, on top of any shift in xy.
            var distanceZ = new Point3D(0, 0, DrawingConstants.TextOffsetSmall);

            var wallBoundingBox = GetSelectionBox(selection);
            var selectionBoundingBox = GetSelectionBox(selection);

            // For a row, the shift is downward by how far the selection's MinY lies below the wall
            // box's MinY. For a column, it is rightward by how far the selection's MaxX exceeds
            // the wall box's MaxX. Otherwise it is zero.
            var distanceXY = isRow
                ? selectionBoundingBox.MinY < wallBoundingBox.MinY
                        ? new Point3D(0, selectionBoundingBox.MinY - wallBoundingBox.MinY)
                        : new Point3D()
                : wallBoundingBox.MaxX < selectionBoundingBox.MaxX
                        ? new Point3D(selectionBoundingBox.MaxX - wallBoundingBox.MaxX, 0)
                        : new Point3D();

            return distanceXY + distanceZ;
        }

        public static BoundingBoxData GetSelectionBox(SelectionManager selection)
        {
            // The bounds cover the selected nodes, linear objects and slabs together.
            return BoundingBoxHelper.ComputeBounds(
                selection.Nodes.SelectedObjects,
                selection.LinearObjects.SelectedObjects,
                selection.Slabs.SelectedObjects);
        }

        /// <summary>
        /// Removes previous dimension lines from the viewport.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        public void ClearEntities()
        {
            // Entities are removed from the editor before the list is emptied, since the list
            // holds the only references used for removal.
            entities.ForEach(this.RemoveEntity);
            entities.Clear();
        }

        private void RenderDynamicHorizontalAndVertical(Point3D startPointXY, Point3D endPointXY, bool isRow)
        {
            var distanceDimensions = ComputeOffset(Selection, EditorContext, isRow);

            // Example: a scale factor of 10 gives a line offset of 20, down for a row and right
            // for a column, and end ticks 15 long that reach 7.5 to each side of the line ends.
            var dimensionMultipliedByCoefficient = CalculateScaleFactor(EditorContext.ProjectContext, boundingBoxObject.DimensionBoundingBox, 0.045);
            var lineSize = (dimensionMultipliedByCoefficient * 2);
            var endLineSize = dimensionMultipliedByCoefficient * 1.5;

            var progectShift = isRow
                ? new Point3D(0, -lineSize)
                : new Point3D(lineSize, 0);

            var shiftPoint = distanceDimensions + progectShift;

            var endPointShift = isRow
                ? new Point3D(0, endLineSize / 2)
                : new Point3D(endLineSize / 2, 0);

            var dimensionLine = new Line(startPointXY + shiftPoint, endPointXY + shiftPoint);
            var rowStartLimitSegment = new Line(startPointXY + shiftPoint - endPointShift, startPointXY + shiftPoint + endPointShift);
            var rowEndLimitSegment = new Line(endPointXY + shiftPoint - endPointShift, endPointXY + shiftPoint + endPointShift);

            entities.Add(dimensionLine);
            entities.Add(rowStartLimitSegment);
            entities.Add(rowEndLimitSegment);
            // Style is applied to every entity in the list, including ones added earlier in the
            // same Update.
            entities.ForEach(this.ConfigureDynamicEntity);
        }

        private void AddEntitiesToEditor()
        {
            // The layer is fetched or created before adding, so the entities have a layer to go
            // to.
            GetOrCreateLayer(LayerNames.DynamicDimensionsLayer);
            Editor.Entities.AddRange(entities, LayerNames.DynamicDimensionsLayer);
        }

        private void RemoveEntity(Entity entity)
        {
            Editor.Entities.Remove(entity);
        }

        private void ConfigureDynamicEntity(Entity entity)
        {
            entity.LineWeight = (float)Parameters.LineSize;
            // Weight and color are set on the entity, but both methods are byLayer, so the layer's
            // own values govern display.
            entity.LineWeightMethod = colorMethodType.byLayer;
            entity.Color = Parameters.Color;
            entity.ColorMethod = colorMethodType.byLayer;
        }

        /// <summary>
        /// Fixed style values; the Parameters property returns a new instance on every read.
        /// </summary>
        public sealed class RenderStyle
        {
            public double LineSize => 1;
            public Color Color => Color.FromArgb(255, 74, 255);
        }
    }
}
