/*
 * Draws plate uniform area loads for the load case named by the options filter. It keeps two
 * entity sets built from the same render data: a 2D set shown while the camera is in its default
 * position and a 3D set shown otherwise, with one of them on the layer at a time. UpdateRendering
 * refreshes color and scale, clears the layer, and rebuilds only when the filter is active and
 * either the settings changed or some plate has a load for the case. Camera, mouse and view-fit
 * events, subscribed on the first UpdateColors call and removed in Dispose, swap the sets when the
 * camera enters or leaves its default position.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Palettes;
    using PointComparison;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
    using devDept.Eyeshot;
    using devDept.Eyeshot.Entities;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads;

    using Color = System.Drawing.Color;

    public sealed class UniformAreaLoadRenderHelper : RenderHelperBase
    {
        private const string MaterialName = "UniformAreaLoadMaterial";

        private Color color;

        private Color assignedColor;
        
        /// <summary>
        /// Entities from the render data with Is2D set, used while the camera is in its default
        /// position.
        /// </summary>
        private readonly List<Entity> regularUniformAreaLoadEntities = new List<Entity>();
        
        /// <summary>
        /// Entities from the render data with Is2D cleared, used for any other camera position.
        /// </summary>
        private readonly List<Entity> wireframeUniformAreaLoadEntities = new List<Entity>();

        /// <summary>
        /// Makes UpdateColors subscribe the editor events only once.
        /// </summary>
        private bool subscribeMouseAndCameraMoveEvents = true;
        
        /// <summary>
        /// The two mode flags record which set is on the layer. With both false, the next
        /// UpdateEntitiesVisibility call places a set whatever the camera position.
        /// </summary>
        private bool isCameraInWireframeMode = false;

        private bool isCameraInDefaultMode;

        /// <summary>
        /// True between CameraMoveBegin and CameraMoveEnd, so mouse moves during a camera move
        /// re-check which set should be shown.
        /// </summary>
        private bool isCameraModeFlapping;
        
        /// <summary>
        /// Largest absolute Wz over the plates for the current load case, given to both render data
        /// objects.
        /// </summary>
        private double maxAbsWzForceValue;
       
        /// <summary>
        /// Product of the global load size and the point load size, each taken as a percentage.
        /// </summary>
        private float scale;

        public UniformAreaLoadRenderHelper(RenderContext2 context)
            : base(context)
        {
        }

        public override void UpdateRendering()
        {
            // The result is kept here because ClearRenderEntities calls UpdateColors again, and
            // that second call finds nothing changed.
            bool colorsChanged = UpdateColors();
            
            ResetLoadCaseFilter();

            // Loads are drawn only when plates and uniform area loads are shown, the view is not
            // extrude, mesh or results, and a load case filter is set.
            bool applyFilter = Options.ShowPlates
                               && Options.ShowUniformAreaLoads
                               && !IsExtrudeOrMeshOrResults
                               && !string.IsNullOrWhiteSpace(Options.NodesLoadCasePointLoadColorFilter);

            // Clearing happens before the filter check, so turning the filter off removes any
            // loads already drawn.
            ClearRenderEntities();

            if (!applyFilter)
                return;
            
            bool hasUniformAreaLoads = Context.Model.Plates
                .Any(p => p.FindUniformAreaLoad(Options.NodesLoadCasePointLoadColorFilter) != null);

            if (colorsChanged || hasUniformAreaLoads)
            {
                // Resetting both flags forces UpdateEntitiesVisibility to put one of the fresh
                // sets on the layer.
                isCameraInWireframeMode = false;
                isCameraInDefaultMode = false;
                
                RenderEntities();

                // Passing false skips the Invalidate call.
                UpdateEntitiesVisibility(false);

                Editor.AdjustNearAndFarPlanes();
            }
        }

        public override void ClearRenderEntities()
        {
            // Also ensures the layer and the event subscriptions when this method is called on its
            // own.
            UpdateColors();

            Editor.Entities.RemoveWhere(x => x.LayerName == LayerNames.AreaLoadsLayer);

            regularUniformAreaLoadEntities.Clear();
            wireframeUniformAreaLoadEntities.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribes the handlers that the first UpdateColors call attached.
            if (Context?.Editor != null)
            {
                Context.Editor.CameraMoveBegin -= this.OnCameraMoveBegin;
                Context.Editor.CameraMoveEnd -= this.OnCameraMoveEnd;
                Context.Editor.MouseMove -= this.OnMouseMove;
                Context.Editor.ViewFitted -= this.OnViewFitted;
            }
        }

        private void OnViewFitted(object sender, EventArgs e)
        {
            UpdateEntitiesVisibility();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse moves only matter while a camera move is in progress.
            if (isCameraModeFlapping)
            {
                UpdateEntitiesVisibility();
            }
        }

        private void OnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
        {
            isCameraModeFlapping = true;
        }

        private void OnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
        {
            isCameraModeFlapping = false;
            UpdateEntitiesVisibility();
        }

        /// <summary>
        /// Returns true when the settings color or the computed scale differs from the stored
        /// values. For example, a global size of 50 and a point load size of 200 give 0.5 × 2.0 =
        /// 1.0. The scale counts as changed only when it moves by more than 0.0001.
        /// </summary>
        private bool UpdateColors()
        {
            if (this.subscribeMouseAndCameraMoveEvents)
            {
                Context.Editor.CameraMoveBegin += this.OnCameraMoveBegin;
                Context.Editor.CameraMoveEnd += this.OnCameraMoveEnd;
                Context.Editor.MouseMove += this.OnMouseMove;
                Context.Editor.ViewFitted += this.OnViewFitted;

                this.subscribeMouseAndCameraMoveEvents = false;
            }

            if (!HasLayer(LayerNames.AreaLoadsLayer))
            {
                EnsureLayer(LayerNames.AreaLoadsLayer);
            }

            // The wireframe color is always fully opaque, whatever alpha the setting has.
            color = Color.FromArgb(255, Context.ObjectsSettings.UniformAreaLoadsColor.Convert());

            var assignedColorTemp = Context.ObjectsSettings.UniformAreaLoadsColor.Convert();
            float scaleTemp = (float)(this.Context.GeneralSettings.GlobalLoadsAndRestraintSize / 100.0
                                                             * (this.Options.PointLoadSize / 100.0));
            bool colorChanged = assignedColorTemp != assignedColor
                                || Math.Abs(scaleTemp - scale) > 0.0001;
                                
            // The unclamped setting is stored, so the next comparison is made against the raw
            // color.
            assignedColor = assignedColorTemp;
            // The material alpha is clamped to the range 20–254: an alpha of 0 becomes 20 and 255
            // becomes 254.
            assignedColorTemp = Color.FromArgb(Math.Max((byte)20, Math.Min(assignedColorTemp.A, (byte)254)), assignedColorTemp);
            
            // The material and the stored scale are updated only when something changed.
            if (colorChanged)
            {
                this.scale = scaleTemp;
                GetOrCreateMaterial(MaterialName, assignedColorTemp);
            }

            return colorChanged;
        }
        
        private void RenderEntities()
        {
            regularUniformAreaLoadEntities.Clear();
            wireframeUniformAreaLoadEntities.Clear();

            RenderedUniformAreaLoads();
            
            // Both sets go on the layer. UpdateEntitiesVisibility then removes the set that does
            // not fit the current camera.
            AddNewEntitiesToLayer(regularUniformAreaLoadEntities, LayerNames.AreaLoadsLayer);
            AddNewEntitiesToLayer(wireframeUniformAreaLoadEntities, LayerNames.AreaLoadsLayer);
        }

        private void UpdateEntitiesVisibility(bool requestRendering = true)
        {
            // The default camera position counts as 2D and gets the regular set; any other
            // position gets the wireframe set.
            if (Editor.IsCameraInDefaultPosition()) // 2D
            {
                if (!isCameraInDefaultMode)
                {
                    // Each branch runs only on a change of mode. It removes the other set and then
                    // places this one.
                    Editor.Entities.RemoveMatching(wireframeUniformAreaLoadEntities);
                    SetLayerEntities(regularUniformAreaLoadEntities, LayerNames.AreaLoadsLayer);

                    isCameraInDefaultMode = true;
                    isCameraInWireframeMode = false;
                }
            }
            else
            {
                if (!isCameraInWireframeMode)
                {
                    Editor.Entities.RemoveMatching(regularUniformAreaLoadEntities);
                    SetLayerEntities(wireframeUniformAreaLoadEntities, LayerNames.AreaLoadsLayer);

                    isCameraInWireframeMode = true;
                    isCameraInDefaultMode = false;
                }
            }

            if (requestRendering)
            {
                Editor.Invalidate();
            }
        }

        /// <summary>
        /// The ordering below puts solid plates first, then sorts by ascending Order.
        /// </summary>
        private void RenderedUniformAreaLoads()
        {
            string loadCaseFilter = Context.Options.NodesLoadCasePointLoadColorFilter;

            // In order to display plate loads properly (when plates are overlapping) consider also the Order property of plate.
            // Loads with bigger Order will be rendered last.
            var platesVisualyOrdered = Context.Model.Plates.Where(p => p.FindUniformAreaLoad(loadCaseFilter) != null)
                .OrderByDescending(p => p.Assignments.PlateType == ShapeType.Solid)
                .ThenBy(p => p.Assignments.Order)
                .ToList();

            if (!platesVisualyOrdered.Any())
                return;

            // The maximum Wz is taken over the model's plates for this load case, not just the
            // ordered list above.
            var loadsToRender = Context.Model.GetOrderedPlatesForLoadCase(loadCaseFilter);
            maxAbsWzForceValue = loadsToRender.GetMaxAreaLoadWz(loadCaseFilter);
           
            var entityFactory = new UniformAreaLoadFactory(Editor);
            var regular = new UniformAreaLoadSharedRenderData
            {
                Is2D = true,
                ArrowsLayerOffset = DrawingConstants.ExtrusionOffset,
                MaterialName = MaterialName,
                MaxAbsWzForceValue = maxAbsWzForceValue,
                PolygonLayerOffset = DrawingConstants.SymbolSize,
                Scale = scale,
                WireframeColor = color,
            };
            
            // Same settings as the regular data except Is2D, so the two sets differ only in how
            // the factory builds them.
            var wireframe = new UniformAreaLoadSharedRenderData
            {
                Is2D = false,
                ArrowsLayerOffset = DrawingConstants.ExtrusionOffset,
                MaterialName = MaterialName,
                MaxAbsWzForceValue = maxAbsWzForceValue,
                PolygonLayerOffset = DrawingConstants.SymbolSize,
                Scale = scale,
                WireframeColor = color,
            };
            
            foreach (var plate in platesVisualyOrdered)
            {
                // Plates with no geometry entry are skipped, and so are plates that yield no
                // render data.
                if (!Context.Geometry.Plates.TryGetValue(plate.Assignments.PlateId, out ShapeGeometry shapeGeometry))
                    continue;

                var renderData = plate.GetUniformAreaLoadRenderData(shapeGeometry, loadCaseFilter);

                if (renderData == null)
                    continue;

                // Each plate's render data feeds both sets, so the two lists stay in the same
                // plate order.
                this.regularUniformAreaLoadEntities.AddRange(entityFactory.GetUniformAreaLoadEntities(regular, renderData));
                this.wireframeUniformAreaLoadEntities.AddRange(entityFactory.GetUniformAreaLoadEntities(wireframe, renderData));
            }
        }
    }
}
