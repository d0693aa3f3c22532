/*
 * Builds a fully populated RenderContext2 from a template run result and an editor. It fills the
 * model, definitions cache, unit display and default settings, and copies the model's linear
 * objects and grid lines into the wall render data. Bounding boxes are then computed in sequence:
 * the model box, the grid box from a GridRenderHelper built on the half-filled context, and
 * finally the workspace box that joins the two. Plate shape geometry is generated and keyed by
 * plate id, and centroids are recorded for plates that are not openings. A lighter context holding
 * only the editor is also available.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using App.UnitDisplay;
using PointComparison;
using TemplateResults;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    /// <summary>
    /// Creates a render context based on a model and the workspace editor.
    /// </summary>
    public static class ModelRenderContextFactory
    {
        /// <summary>
        /// Creates a context
        /// </summary>
        /// <param name="context">Core model/layer data instances to aimodel.</param>
        /// <param name="editor">Eyeshot editor instance.</param>
        /// <returns>The context instance.</returns>
        public static RenderContext2 Create(TemplateRunResult context, EyeshotEditor editor)
        {
            var result = new RenderContext2
            {
                Model = context.Model,
                Editor = editor,
                Definitions = new DefinitionsCacheCore(context.Model),
                Units = new UnitDisplaySettings(context.Model.Units),
                AnalyticalModel = null,
                GeneralSettings = GeneralSettings.Default,
                GridLineSettings = GridLineSettings.Default,
                ObjectsSettings = ObjectsSettings.Default,
                Options = new WallRenderOptions()
            };

            // Clearing first means the render data holds only this model's objects, with nothing
            // left from earlier contents.
            result.WallRenderData.ClearAll();
            result.WallRenderData.LinearObjects.AddRange(context.Model.LinearObjects);
            result.WallRenderData.GridLines.AddRange(context.Model.GridLines);

            // The model box is stored before the grid helper is created from the context, and it
            // is combined below with the helper's SmartGridBox.
            result.WallRenderData.ModelBoundingBox = context.Model.CalculateBoundingBox();
            GridRenderHelper gridRenderHelper = new GridRenderHelper(result);
            // The grid is reset and its box recalculated before SmartGridBox is read in the next
            // statement.
            gridRenderHelper.ResetGrid();
            gridRenderHelper.CalculateGridBoundingBox();
            result.WallRenderData.WorkspaceBoundingBox = GetWorkspaceBoundBox(result.WallRenderData.ModelBoundingBox,
                gridRenderHelper.SmartGridBox);

            // The larger side of the workspace is kept; a workspace 40 wide and 25 high gives 40.
            result.WallRenderData.MaxModelDimension = System.Math.Max(result.WallRenderData.WorkspaceBoundingBox.Width,
                result.WallRenderData.WorkspaceBoundingBox.Height);

            // Each grid line maps to the segment the grid helper computes for it; a grid line
            // appearing twice in the model would make ToDictionary throw.
            result.WallRenderData.GridLinesSegments = context.Model.GridLines.ToDictionary(
                m => (IGridLine) m,
                gridRenderHelper.GetGridLineSegment);

            PrepareShapesGeometry(result);
            AddSolidCentroidInfo(result);

            return result;
        }

            /// <summary>
            /// Turns the model's plates into shape data, builds render geometries from it using the
            /// configured circle point count, links each geometry back to its source data, and
            /// stores the results keyed by PlateId. Two plates sharing a PlateId, or two shape
            /// entries sharing a geometry, make ToDictionary throw.
            /// </summary>
            private static void PrepareShapesGeometry(RenderContext2 renderContextBase)
        {
            // Clear all previous data
            renderContextBase.Geometry.ClearPlates();

            //Generate new shapes geometry
            var analyticalModelShapesData = AnalyticalModelGenerator.ToShapeData(renderContextBase.Model.Plates);
            var shapesData = AnalyticalModelGenerator.CreateShapeGeometries(analyticalModelShapesData, renderContextBase.Settings.NumberOfPointInCircleRendering);

            // Both lookups are keyed by the same geometry object, so a created shape can be traced
            // back to its plate and to its full shape data.
            var plateShapeDataMapper = analyticalModelShapesData.ToDictionary(p => p.Geometry, p => p.Plate);
            var originalAnalyticalModelShapeDataMapper =
                analyticalModelShapesData.ToDictionary(p => p.Geometry, p => p);

            shapesData.ForEach(shape =>
            {
                // The created geometry's Shape is used as the key, which ties each render shape to
                // the analytical data it came from.
                shape.AnalyticalShapeData = originalAnalyticalModelShapeDataMapper.GetValue(shape.Shape);
            });

            //Store geometry data.
            renderContextBase.Geometry.Plates = shapesData.ToDictionary(
                s => plateShapeDataMapper[s.Shape].Assignments.PlateId,
                s => s);
        }

        /// <summary>
        /// Creates a context to be used with mouse event hander functions.
        /// </summary>
        /// <param name="editor">Eyeshot editor instance.</param>
        /// <returns>The context instance.</returns>
        public static RenderContext2 CreateEditorOnly(EyeshotEditor editor)
        {
            // Only Editor is set; the model, settings, definitions and render data stay unfilled,
            // so this context suits editor-only work.
            return new RenderContext2
            {
                Editor = editor
            };
        }

        private static BoundingBoxData GetWorkspaceBoundBox(BoundingBoxData modelBoundingBox,
            BoundingBoxData gridBoundingBox)
        {
            // The grid box replaces the model box only when both width and height are zero or
            // less, as for an empty model. A model box 10 wide and 0 high is still kept, and the
            // result is then the union of the grid box with it.
            BoundingBoxData res = modelBoundingBox.Width <= 0 && modelBoundingBox.Height <= 0
                ? gridBoundingBox
                : modelBoundingBox;

            return gridBoundingBox.GetUnionBoundingBox(res);
        }

        /// <summary>
        /// Records, for each plate that is not an opening, the centroid of its first polygon and
        /// whether that point lies inside the plate's outline. Each plate needs at least one
        /// polygon, since First() throws on an empty list.
        /// </summary>
        private static void AddSolidCentroidInfo(RenderContext2 context)
        {
            foreach(var plate in context.Model.Plates)
            {
                var centroid = WallGeometryHelper.ComputeCentroidPoint(new List<PolygonGeometry>() { plate.Polygons.First() }, new List<PolygonGeometry>());
                
                // A null centroid skips the plate, so no entry is written for it.
                var centroidNullable = centroid?.ConvertI2D();
                if (centroidNullable != null && plate.Assignments.PlateType != ShapeType.Opening)
                {
                    // The inside test uses all of the plate's polygon points, so for a concave
                    // shape such as an L the centroid can fall outside and the flag becomes false.
                    var analyticalSolidShape = new PolygonData(plate.GetPolygonsPoints().Select(p => p.ConvertI3D()), plate.IsOpening());

                    // Assigning through the indexer replaces any earlier entry for the same
                    // PlateId.
                    context.Geometry.SolidsCentroids[plate.Assignments.PlateId] = new CentroidInfo()
                    {
                        Centroid = centroidNullable.Value,
                        IsCentroidInsideShape = analyticalSolidShape.IsPointInsideShape(centroidNullable.Value)
                    };
                }
            }
        }
    }
}
