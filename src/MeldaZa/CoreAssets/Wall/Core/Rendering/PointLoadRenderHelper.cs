/*
 * Draws force and moment glyphs for nodes that carry point loads in the load case chosen by the
 * colour filter, all placed on the point-loads layer. UpdateRendering first refreshes the cached
 * colours and scale through UpdateMaterials, then clears the layer, and when loads are shown
 * rebuilds two parallel entity lists: one from 2D shared data and one from 3D shared data.
 * UpdatePlVisibility keeps only one list in the editor, the 2D list when the camera is in its
 * default position and the 3D list otherwise. It is driven by camera, mouse and view-fit events
 * that UpdateMaterials subscribes on its first call and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using Color = System.Drawing.Color;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class PointLoadRenderHelper : RenderHelperBase
    {
        private const string PointLoadsForceMaterial = "PointLoadsForceMaterial";
        private const string PointLoadsMomentMaterial = "PointLoadsMomentMaterial";

        /// <summary>
        /// _plEntities holds glyphs built with Is2D = false, shown away from the default camera;
        /// _plMdlEntities holds the Is2D = true glyphs, shown at the default camera.
        /// </summary>
        private readonly List<Entity> _plEntities = new List<Entity>();
        private readonly List<Entity> _plMdlEntities = new List<Entity>();
        /// <summary>
        /// Stays true until UpdateMaterials subscribes the editor events, so the handlers are
        /// attached once however often rendering updates.
        /// </summary>
        private bool _buildEntities = true;

        /// <summary>
        /// Last applied colours and scale; UpdateMaterials compares new settings against these to
        /// decide whether a rebuild is needed.
        /// </summary>
        private Color _color;
        private Color _momentColor;
        /// <summary>
        /// These two flags record which list is currently in the editor; when both are false, the
        /// next UpdatePlVisibility call places a list in either camera state.
        /// </summary>
        private bool _plCameraInDefaultPos;
        private bool _plModelEntitiesAdded;

        private float _scale;

        /// <summary>
        /// True between CameraMoveBegin and CameraMoveEnd, so mouse moves during a camera move
        /// re-check which list to show.
        /// </summary>
        private bool _zoomFitIsActive;

        public PointLoadRenderHelper(RenderContext2 context)
            : base(context)
        {
        }

        public override void UpdateRendering()
        {
            var materialsUpdated = UpdateMaterials();

            ResetLoadCaseFilter();

            var show = Options.ShowNodes &&
                       Options.ShowPointLoads &&
                       !IsExtrudeOrMeshOrResults &&
                       !string.IsNullOrWhiteSpace(Options.NodesLoadCasePointLoadColorFilter);

            // The layer is cleared before the show check, so switching loads off still removes
            // glyphs left from a previous pass.
            ClearRenderEntities();

            if (!show) return;

            var nodesWithLoadsPresent =
                Context.Model.Nodes.Any(node => DefinitionsHelper.HasPointLoads(node));

            // Any node with point loads forces a rebuild, whichever load case they belong to;
            // BuildPointLoads applies the load-case filter afterwards.
            if (materialsUpdated || nodesWithLoadsPresent)
            {
                // Resetting both flags makes the following UpdatePlVisibility call place one of
                // the freshly built lists.
                _plModelEntitiesAdded = _plCameraInDefaultPos = false;
                BuildEntities();

                // Passing false skips Invalidate here.
                UpdatePlVisibility(false);

                Editor.AdjustNearAndFarPlanes();
            }
        }

        public override void ClearRenderEntities()
        {
            // Also ensures the layer exists; when called from UpdateRendering it returns false,
            // because the caches were refreshed just before.
            UpdateMaterials();

            ListExtensions.RemoveWhere(Editor.Entities, ent => ent.LayerName == LayerNames.PointLoadsLayer);

            _plEntities.Clear();
            _plMdlEntities.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();

            if (Context?.Editor is null)
                return;

            Context.Editor.CameraMoveBegin -= EditorOnCameraMoveBegin;
            Context.Editor.CameraMoveEnd -= EditorOnCameraMoveEnd;
            Context.Editor.MouseMove -= EditorOnMouseMove;
            Context.Editor.ViewFitted -= EditorOnViewFitted;
        }

        private void EditorOnViewFitted(object sender, EventArgs e)
        {
            UpdatePlVisibility();
        }

        private void EditorOnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_zoomFitIsActive)
                UpdatePlVisibility();
        }

        private void EditorOnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
        {
            _zoomFitIsActive = true;
        }

        private void EditorOnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
        {
            _zoomFitIsActive = false;
            UpdatePlVisibility();
        }

        private bool UpdateMaterials()
        {
            if (_buildEntities)
            {
                Editor.CameraMoveBegin += EditorOnCameraMoveBegin;
                Editor.CameraMoveEnd += EditorOnCameraMoveEnd;
                Editor.MouseMove += EditorOnMouseMove;
                Editor.ViewFitted += EditorOnViewFitted;
                _buildEntities = false;
            }

            if (!HasLayer(LayerNames.PointLoadsLayer))
                EnsureLayer(LayerNames.PointLoadsLayer);

            var color = Color.FromArgb(255, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.Convert(Context.ObjectsSettings.PointLoadsColor));
            var momentColor = Color.FromArgb(255, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.Convert(Context.ObjectsSettings.PointLoadsMomentColor));

            // Both settings are percentages that multiply, for example GlobalLoadsAndRestraintSize
            // 80 and PointLoadSize 50 give 0.8 × 0.5 = 0.4.
            var scale = (float)(Context.GeneralSettings.GlobalLoadsAndRestraintSize / 100d *
                                (Options.PointLoadSize / 100d));
            // A scale change counts only above 0.0001, so float rounding alone does not trigger a
            // rebuild.
            var needToUpdate = color != _color || _momentColor != momentColor ||
                              Math.Abs(scale - _scale) > 0.0001;

            // Unchanged settings leave the materials as they are and report false.
            if (!needToUpdate)
                return needToUpdate;

            _color = color;
            _momentColor = momentColor;
            _scale = scale;

            GetOrCreateMaterial(PointLoadsForceMaterial, _color);
            GetOrCreateMaterial(PointLoadsMomentMaterial, _momentColor);

            return needToUpdate;
        }

        private void BuildEntities()
        {
            _plEntities.Clear();
            _plMdlEntities.Clear();

            BuildPointLoads();

            // Both lists go to the layer; UpdatePlVisibility then removes the one that does not
            // match the camera state.
            AddNewEntitiesToLayer(_plEntities, LayerNames.PointLoadsLayer);
            AddNewEntitiesToLayer(_plMdlEntities, LayerNames.PointLoadsLayer);
        }

        private void UpdatePlVisibility(bool refresh = true)
        {
            if (Context.Editor.IsCameraInDefaultPosition())
            {
                if (!_plCameraInDefaultPos)
                {
                    // At the default camera the 3D glyphs are taken out and the layer is set to
                    // the 2D glyphs; the flag check stops this swap from repeating on every event.
                    ListExtensions.RemoveMatching(Editor.Entities, _plEntities);
                    SetLayerEntities(_plMdlEntities, LayerNames.PointLoadsLayer);
                    _plCameraInDefaultPos = true;
                    _plModelEntitiesAdded = false;
                }
            }
            else
            {
                if (!_plModelEntitiesAdded)
                {
                    ListExtensions.RemoveMatching(Editor.Entities, _plMdlEntities);
                    SetLayerEntities(_plEntities, LayerNames.PointLoadsLayer);
                    _plModelEntitiesAdded = true;
                    _plCameraInDefaultPos = false;
                }
            }

            // Callers that rebuild pass false and only adjust the near and far planes instead of
            // invalidating.
            if (refresh)
                Context.Editor.Invalidate();
        }

        private void BuildPointLoads()
        {
            var renderOptions = Context.Options;

            var nodalLoadsCaseTag = renderOptions.NodesLoadCasePointLoadColorFilter;

            var nodes = Context.Model.Nodes
                .Where(a => DefinitionsHelper.HasPointLoadForLoadCase(a, nodalLoadsCaseTag)).ToList();

            // When no node matches the load case, both lists stay empty.
            if (!nodes.Any())
                return;

            DefinitionsHelper.GetMaxPointLoads(nodes, nodalLoadsCaseTag, out var maxAbsForceValue, out var maxAbsMomentValue);

            var nodeSize = LoadRenderExtensions.NodePixelSize(Context);
            // This is half the diagonal of a square node of side n, rounded down: n = 10 gives
            // sqrt(200) / 2 ≈ 7.07, so 7.
            var nodeSizeOffset = (float)Math.Floor(Math.Sqrt(nodeSize * nodeSize * 2) / 2d);

            // The 2D and 3D shared data differ only in Is2D, and both use maxima taken over the
            // filtered nodes.
            var plSharedRenderData2d = new PointLoadSharedRenderData
            {
                Is2D = true,
                Scale = _scale,
                ForceColor = _color,
                MomentColor = _momentColor,
                MaxAbsForceValue = maxAbsForceValue,
                MaxAbsMomentValue = maxAbsMomentValue,
                NodeSizeOffset = nodeSizeOffset,
                VisualOrder = DrawingConstants.PointLoadScale
            };

            var plSharedRenderData3d = new PointLoadSharedRenderData
            {
                Is2D = false,
                Scale = _scale,
                ForceColor = _color,
                MomentColor = _momentColor,
                MaxAbsForceValue = maxAbsForceValue,
                MaxAbsMomentValue = maxAbsMomentValue,
                NodeSizeOffset = nodeSizeOffset,
                VisualOrder = DrawingConstants.PointLoadScale
            };

            var pointLoadFactory = new PointLoadFactory(Editor, PointLoadGeometryFactory.Instance);

            foreach (var node in nodes)
            {
                var plRenderData = LoadRenderExtensions.GetPointLoadRenderData(node, nodalLoadsCaseTag);
                // A node whose render data comes back null adds no glyphs to either list.
                if (plRenderData is null)
                    continue;

                // Each node adds its glyphs to both lists, so the two camera states always show
                // the same loads.
                _plMdlEntities.AddRange(pointLoadFactory.GetPointLoadEntities(plSharedRenderData2d, plRenderData));
                _plEntities.AddRange(pointLoadFactory.GetPointLoadEntities(plSharedRenderData3d, plRenderData));
            }
        }
    }
}
