/*
 * Turns per-load render data into display entities for linear area loads, using the editor and a
 * load calculator supplied at construction. For the Wz component it yields either one flat polygon
 * (2D) or, in 3D, a polygon plus arrows for each piece of the load mesh. That mesh may be split at
 * the y where Wz crosses zero. For nonzero Wx or Wy it adds one arrow grid scaled by the largest
 * end values. All results are produced lazily through iterators.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Geometry.Entities;
using devDept.Eyeshot;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    /// <summary>
    /// Holds no mutable state; each call builds fresh entities from the given data.
    /// </summary>
    public sealed class LinearAreaLoadFactory
    {
        private readonly EyeshotEditor editor;
        private readonly LinearAreaLoadCalculator linearAreaLoadCalculator;

        public LinearAreaLoadFactory(EyeshotEditor editor, LinearAreaLoadCalculator linearAreaLoadCalculator)
        {
            this.editor = editor;
            this.linearAreaLoadCalculator = linearAreaLoadCalculator;
        }

        /// <summary>
        /// Lazy iterator: nothing is built until enumerated, and the Wz and Wx/Wy checks are
        /// independent. A load may therefore yield Wz entities, a grid, both, or nothing when every
        /// component is zero.
        /// </summary>
        public IEnumerable<Entity> GetLinearAreaLoadEntities(
            LinearAreaLoadSharedRenderData sharedRenderData,
            LinearAreaLoadRenderData renderData)
        {
            // Tolerant test: Wz entities appear only when TopWz or BottomWz is not near zero.
            if (HasAssignedWzLoad(renderData.LinearAreaLoad))
            {
                // In 2D the whole load is one flat entity over the original mesh, with no arrows
                // and no splitting.
                if (sharedRenderData.Is2D)
                {
                    CustomMeshEntity uniformAreaLoadWz2DPolygonEntity = new CustomMeshEntity(renderData.OriginalMesh) {
                        WireframeColor = null, // Use apparent wireframe color.
                        MaterialName = sharedRenderData.MaterialName,
                        ColorMethod = colorMethodType.byEntity,
                        VisualOrder = sharedRenderData.LinearAreaLoadPolygonLayerOffset,
                        EdgeStyle = GMesh.edgeStyleType.None
                    };

                    // Move it slightly to prevent z-fighting
                    uniformAreaLoadWz2DPolygonEntity.Translate(0, 0, sharedRenderData.LinearAreaLoadPolygonLayerOffset);
                    yield return uniformAreaLoadWz2DPolygonEntity;
                }
                else
                {
                    var uniformAreaLoadWzEntities = Get3DAreaLoadWzEntities(sharedRenderData, renderData);
                    foreach (Entity entity in uniformAreaLoadWzEntities)
                    {
                        yield return entity;
                    }
                }
            }

            // These components are compared exactly, not with `IsNear`, so even a tiny nonzero Wx
            // or Wy produces a grid.
            if (renderData.LinearAreaLoad.TopWx != 0 || renderData.LinearAreaLoad.BottomWx != 0 || renderData.LinearAreaLoad.TopWy != 0 || renderData.LinearAreaLoad.BottomWy != 0)
            {
                // The grid receives the largest absolute Wx and Wy over the bounding box ends as
                // its scaling references.
                var forceValue = CalculateLargestForceValue(renderData.BoundingBoxData, renderData.LinearAreaLoad);
                yield return new LinearAreaLoadWxWyGridEntity(renderData.BoundingBoxData, renderData.IsInsideShape, editor)
                {
                    VisualOrder = sharedRenderData.LinearAreaLoadArrowsLayerOffset,
                    ArrowColor = sharedRenderData.WireframeColor,
                    ArrowScale = sharedRenderData.Scale,
                    ShouldShiftArrow = renderData.ShouldShiftArrows,
                    MaxAbsWxLoadValue = forceValue.Wx,
                    MaxAbsWyLoadValue = forceValue.Wy,
                    LinearAreaLoad = renderData.LinearAreaLoad
                };
            }
        }

        /// <summary>
        /// Flattens the entities of every load in order. Because it is lazy, each enumeration
        /// rebuilds all entities.
        /// </summary>
        public IEnumerable<Entity> GetLinearAreaLoadsEntities(
            LinearAreaLoadSharedRenderData sharedRenderData,
            IEnumerable<LinearAreaLoadRenderData> renderData) =>
            renderData
                .SelectMany(x => GetLinearAreaLoadEntities(sharedRenderData, x));

        private IEnumerable<Entity> Get3DAreaLoadWzEntities(
            LinearAreaLoadSharedRenderData sharedRenderData,
            LinearAreaLoadRenderData renderData)
        {
            // Despite the name, this is true exactly when TopWz and BottomWz are not near each
            // other, that is, when Wz varies.
            var bottomHalfCoverageIsLargerThanThreeQuarters =
                !PointsConverter.IsNear(renderData.LinearAreaLoad.TopWz, renderData.LinearAreaLoad.BottomWz);
            var yLocationOfZeroWz = linearAreaLoadCalculator.FindYLocationOfZeroWzValue(renderData.LinearAreaLoad);
            // Splitting is considered only for a varying Wz whose zero line lies along the
            // bounding box's bottom trapezoid border, as tested by the bounding box data.
            var isFullyCoveringBottomBorderOfTrapez = bottomHalfCoverageIsLargerThanThreeQuarters &&
                                                      renderData.BoundingBoxData.IsFullyCoveringBottomBorderOfTrapez(renderData.BoundingBoxData.MinX, yLocationOfZeroWz);

            var meshesToRender = new List<Mesh>();
            if (isFullyCoveringBottomBorderOfTrapez)
            {
                // The plane passes through y = `yLocationOfZeroWz` with a normal along Y, so it
                // cuts the mesh where Wz changes sign.
                var splitPlane = new Plane(new Point3D(0, yLocationOfZeroWz), Vector3D.AxisY);

                // If the split fails, the unsplit original mesh is used, so a failed split still
                // produces entities.
                if (renderData.OriginalMesh.SplitBy(splitPlane, out Mesh[] splitMeshes) == booleanFailureType.Success)
                {
                    meshesToRender.AddRange(splitMeshes);
                }
                else
                {
                    meshesToRender.Add(renderData.OriginalMesh);
                }
            }
            else
            {
                meshesToRender.Add(renderData.OriginalMesh);
            }

            // Yields a polygon and then an arrows entity for each mesh. A successful two-piece
            // split therefore gives four entities in the order polygon, arrows, polygon, arrows.
            for (int i = 0; i < meshesToRender.Count; i++)
            {
                var currentMesh = meshesToRender[i];
                yield return GetSingleWzPolygonEntity(currentMesh, sharedRenderData, renderData);

                yield return GetSingleWzArrowsEntity(currentMesh, yLocationOfZeroWz, sharedRenderData, renderData);
            }
        }
                
        /// <summary>
        /// Each piece keeps a reference to the original mesh, alongside the shared scale, offsets
        /// and Wz extremes. The entity is regenerated and compiled here, before it is returned.
        /// </summary>
        private LinearAreaLoadWzPolygonEntity GetSingleWzPolygonEntity(
            Mesh mesh,
            LinearAreaLoadSharedRenderData sharedRenderData,
            LinearAreaLoadRenderData renderData)
        {
            LinearAreaLoadWzPolygonEntity singleWzPolygonEntity = new LinearAreaLoadWzPolygonEntity(editor, mesh, renderData.OriginalMesh) {
                WireframeColor = sharedRenderData.WireframeColor,
                EdgesColor = sharedRenderData.WireframeColor,
                MaterialName = sharedRenderData.MaterialName,
                ColorMethod = colorMethodType.byEntity,
                EdgeStyle = GMesh.edgeStyleType.HiddenLine,
                CustomScale = sharedRenderData.Scale,
                LinearAreaLoad = renderData.LinearAreaLoad,
                MaxAbsWzLoadValue = sharedRenderData.MaxAbsWzLoadValue,
                UniformAreaLoadWzValue = renderData.UniformAreaLoadWzValue,
                UniformAreaLoadLayerOffset = sharedRenderData.UniformAreaLoadPolygonLayerOffset,
                LinearAreaLoadLayerOffset = sharedRenderData.LinearAreaLoadPolygonLayerOffset
            };


            singleWzPolygonEntity.Regen(0);

            singleWzPolygonEntity.Compile(new CompileParams(editor)); //EYESHOT_BUG: This is required to make sure changes take effect with ChangeItem method right after.
            // Runs after regeneration and compilation, on the final geometry.
            EyeshotGeometry.ValidateMeshNormals(singleWzPolygonEntity);
            return singleWzPolygonEntity;
        }

        /// <summary>
        /// Receives the same zero-Wz y location as the split, so the arrows on each piece can be
        /// placed relative to the sign change.
        /// </summary>
        private LinearAreaLoadWzArrowsEntity GetSingleWzArrowsEntity(
            Mesh mesh,
            double yLocationOfZeroWz,
            LinearAreaLoadSharedRenderData sharedRenderData,
            LinearAreaLoadRenderData renderData) =>
            new LinearAreaLoadWzArrowsEntity(editor, mesh, renderData.OriginalMesh, renderData.BoundingBoxData) {
                ArrowsColor = sharedRenderData.WireframeColor,
                CustomScale = sharedRenderData.Scale,
                MaxAbsWzLoadValue = sharedRenderData.MaxAbsWzLoadValue,
                UniformAreaLoadWzValue = renderData.UniformAreaLoadWzValue,
                LinearAreaLoad = renderData.LinearAreaLoad,
                YLocationOfZeroWz = yLocationOfZeroWz,
                UniformAreaLoadLayerOffset = sharedRenderData.UniformAreaLoadPolygonLayerOffset,
                LinearAreaLoadLayerOffset = sharedRenderData.LinearAreaLoadPolygonLayerOffset
            };

        /// <summary>
        /// True when either end value of Wz is not near zero.
        /// </summary>
        private bool HasAssignedWzLoad(LinearAreaLoadData linearAreaLoad) =>
            !PointsConverter.IsNear(linearAreaLoad.TopWz, 0) ||
            !PointsConverter.IsNear(linearAreaLoad.BottomWz, 0);

        /// <summary>
        /// Evaluates the load only at the bounding box's top (MaxY) and bottom (MinY). It keeps the
        /// larger magnitude per component. For example, a top Wx of 3 and a bottom Wx of -5 give Wx
        /// = 5.
        /// </summary>
        private LinearAreaLoadValue CalculateLargestForceValue(BoundingBoxData boundingBox, LinearAreaLoadData linearAreaLoad)
        {
            LinearAreaLoadValue topMostForce = linearAreaLoadCalculator.Calculate(linearAreaLoad, boundingBox.MaxY);
            LinearAreaLoadValue bottomMostForce = linearAreaLoadCalculator.Calculate(linearAreaLoad, boundingBox.MinY);
            var maxForceX = Math.Max(Math.Abs(topMostForce.Wx), Math.Abs(bottomMostForce.Wx));
            var maxForceY = Math.Max(Math.Abs(topMostForce.Wy), Math.Abs(bottomMostForce.Wy));
            var maxForceZ = Math.Max(Math.Abs(topMostForce.Wz), Math.Abs(bottomMostForce.Wz));
            return new LinearAreaLoadValue { Wx = maxForceX, Wy = maxForceY, Wz = maxForceZ };
        }
    }
}
