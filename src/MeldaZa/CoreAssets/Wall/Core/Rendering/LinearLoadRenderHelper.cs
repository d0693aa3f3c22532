/*
 * Builds and shows the line-load arrows drawn on linear objects for the load case named by the
 * options filter, on a dedicated layer. UpdateRendering refreshes the material and scale, clears
 * the layer and, when loads are shown, builds two entity sets from the same render data: a 2D set
 * and a 3D set. Camera and view events then swap which set sits on the layer, depending on whether
 * the camera is in its default position. EnsureMaterial must run before anything else, because it
 * subscribes those event handlers, creates the layer and records the colour and scale that entity
 * creation reads.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using PointComparison;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class LinearLoadRenderHelper : Core.RenderHelperBase
    {
        /// <summary>
        /// Key under which the shared line-load material is created or fetched; the material is
        /// rebuilt only when the colour or scale changes.
        /// </summary>
        private const string LineLoadsMaterialKey = "LinearLoadsMaterial";
        private Color _lineLoadsColor;
        private bool _canSeeSmallEntities;
        private bool _hideLinearLoads;
        private bool _cameraMoved;
        private float _lineLoadScale;
        /// <summary>
        /// Each set holds one entity per load geometry from CreateLineLoadsRenderData; at most one
        /// set is placed on the layer at a time by ManageRenderVisibility.
        /// </summary>
        private readonly List<Entity> _lineLoadFarEntites = new List<Entity>();
        private readonly List<Entity> _lineLoadCloseEntites = new List<Entity>();
        /// <summary>
        /// Acts as a once-only latch: it starts true so the first EnsureMaterial call subscribes
        /// the editor events, and it is never set back to true, so handlers are not added twice.
        /// </summary>
        private bool _needsThemeUpdate = true;

        public LinearLoadRenderHelper(RenderContext2 context) : base(context)
        {
        }

        public override void UpdateRendering()
        {
            // Captured before ClearRenderEntities, whose own EnsureMaterial call would then report
            // no change.
            var changed = EnsureMaterial();

            ResetLoadCaseFilter();

            // Loads are drawn only when stiffeners and uniform linear loads are both enabled, the
            // view is not extrude, mesh or results, and a load-case filter string is set.
            var isActive = Options.ShowStiffeners && Options.ShowUniformLinearLoads && !IsExtrudeOrMeshOrResults && !string.IsNullOrWhiteSpace(Options.NodesLoadCasePointLoadColorFilter);

            ClearRenderEntities();

            if (!isActive)
            {
                return;
            }

            // If nothing changed and no linear object carries a uniform line load, the layer stays
            // empty after the clear above.
            var haveAnyLoading = Context.Model.LinearObjects.Any(b => DefinitionsHelper.HasUniformLineLoads(b));

            if (changed || haveAnyLoading)
            {
                // Both latches are reset so the following ManageRenderVisibility call always
                // performs its swap, whichever camera state it finds.
                _cameraMoved = false;
                _hideLinearLoads = false;

                CreateLinearLoadsEntities();
                // Invalidation is skipped here; near and far planes are adjusted next instead.
                ManageRenderVisibility(false);

                Editor.AdjustNearAndFarPlanes();
            }
        }

        public override void ClearRenderEntities()
        {
            // Ensures the layer exists and the handlers are subscribed even when clearing is
            // called on its own.
            EnsureMaterial();

            Editor.Entities.RemoveWhere(w => w.LayerName == LayerNames.LinearLoadsLayer);

            _lineLoadFarEntites.Clear();
            _lineLoadCloseEntites.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribes the four handlers added in EnsureMaterial; skipped if the context or
            // editor is already gone.
            if (Context?.Editor != null)
            {
                Context.Editor.CameraMoveBegin -= OnCameraMoveBegin;
                Context.Editor.CameraMoveEnd -= OnCameraMoveEnd;
                Context.Editor.MouseMove -= OnMouseMove;
                Context.Editor.ViewFitted -= OnViewFitted;
            }
        }

        private void OnViewFitted(object sender, System.EventArgs e) => ManageRenderVisibility();

        /// <summary>
        /// Only reacts between CameraMoveBegin and CameraMoveEnd, so plain pointer movement does
        /// not trigger a visibility check.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_canSeeSmallEntities)
            {
                ManageRenderVisibility();
            }
        }

        private void OnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
        {
            _canSeeSmallEntities = true;
        }

        private void OnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
        {
            _canSeeSmallEntities = false;
            ManageRenderVisibility();
        }

        /// <summary>
        /// Returns true when the colour or the scale differs from the values last stored, which
        /// tells UpdateRendering to rebuild the entities.
        /// </summary>
        private bool EnsureMaterial()
        {
            if (_needsThemeUpdate)
            {
                Context.Editor.CameraMoveBegin += OnCameraMoveBegin;
                Context.Editor.CameraMoveEnd += OnCameraMoveEnd;
                Context.Editor.MouseMove += OnMouseMove;
                Context.Editor.ViewFitted += OnViewFitted;
                _needsThemeUpdate = false;
            }

            if (!HasLayer(LayerNames.LinearLoadsLayer))
            {
                EnsureLayer(LayerNames.LinearLoadsLayer);
            }

            var lineLoadsColor = EyeshotHelper.ConvertWithAlpha(Context.ObjectsSettings.LineLoadsColor, 255);

            // Both settings are percentages: for example a global size of 150 and a point-load
            // size of 80 give 1.5 × 0.8 = 1.2.
            var newScale = (float) (Context.GeneralSettings.GlobalLoadsAndRestraintSize / 100d * (Options.PointLoadSize / 100d));

            // A scale difference of 0.0001 or less counts as unchanged, so float rounding alone
            // does not force a rebuild.
            var changed = lineLoadsColor != _lineLoadsColor || System.Math.Abs(newScale - _lineLoadScale) > 0.0001;
            if (changed)
            {
                _lineLoadsColor = lineLoadsColor;
                _lineLoadScale = newScale;

                GetOrCreateMaterial(LineLoadsMaterialKey, _lineLoadsColor);
            }

            return changed;
        }

        private void CreateLinearLoadsEntities()
        {
            _lineLoadFarEntites.Clear();
            _lineLoadCloseEntites.Clear();

            CreateLineLoadsRenderData();

            this.AddNewEntitiesToLayer(_lineLoadFarEntites, LayerNames.LinearLoadsLayer);
            this.AddNewEntitiesToLayer(_lineLoadCloseEntites, LayerNames.LinearLoadsLayer);
        }

        /// <summary>
        /// The two flags make each branch act once per camera-state transition; repeated events in
        /// the same state only invalidate the editor.
        /// </summary>
        private void ManageRenderVisibility(bool redraw = true)
        {
            // Default camera position: the far set is removed and the close set is placed on the
            // layer.
            if (Context.Editor.IsCameraInDefaultPosition())
            {
                if (!_hideLinearLoads)
                {
                    Editor.Entities.RemoveMatching(_lineLoadFarEntites);
                    this.SetLayerEntities(_lineLoadCloseEntites, LayerNames.LinearLoadsLayer);
                    _hideLinearLoads = true;
                    _cameraMoved = false;
                }
            }
            else
            {
                // Any other position: the close set is removed and the far set is placed on the
                // layer.
                if (!_cameraMoved)
                {
                    Editor.Entities.RemoveMatching(_lineLoadCloseEntites);
                    this.SetLayerEntities(_lineLoadFarEntites, LayerNames.LinearLoadsLayer);
                    _cameraMoved = true;
                    _hideLinearLoads = false;
                }
            }

            if (redraw)
            {
                Context.Editor.Invalidate();
            }
        }

        /// <summary>
        /// An empty filter result returns early and leaves both entity lists empty.
        /// </summary>
        private void CreateLineLoadsRenderData()
        {
            var @string = Context.Options.NodesLoadCasePointLoadColorFilter;

            var filteredLi = Context.Model.LinearObjects.Where(a => DefinitionsHelper.FindUniformLineLoad(a, @string) != null).ToList();

            if (!filteredLi.Any())
            {
                return;
            }

            // The largest load across all filtered objects is shared by both render data sets, so
            // every arrow is sized against that same maximum.
            DefinitionsHelper.GetMaxLineLoad(filteredLi, @string, out var maxValue);

            var minModelDimensions = LoadRenderExtensions.StiffenerPixelWidth(Context);
            // Half the diagonal of a square whose side is the stiffener pixel width, rounded down;
            // a width of 10 gives √200 / 2 ≈ 7.07, so 7.
            var maxOffset = (float) System.Math.Floor(System.Math.Sqrt(minModelDimensions * minModelDimensions + minModelDimensions * minModelDimensions) / 2);

            var farData = new LineLoadSharedRenderData
            {
                Is2D = true,
                Scale = _lineLoadScale,
                ForceColor = _lineLoadsColor,
                MaxAbsForceValue = maxValue,
                LinearObjectSizeOffset = maxOffset,
                VisualOrder = DrawingConstants.LineLoadVisualOrder
            };

            var closeData = new LineLoadSharedRenderData
            {
                Is2D = false,
                Scale = _lineLoadScale,
                ForceColor = _lineLoadsColor,
                MaxAbsForceValue = maxValue,
                LinearObjectSizeOffset = maxOffset,
                VisualOrder = DrawingConstants.LineLoadVisualOrder
            };

            var factory = new LineLoadFactory(Editor, LineLoadGeometryFactory.Instance);

            foreach (var li in filteredLi)
            {
                var lineLoadRenderData = LoadRenderExtensions.GetLineLoadRenderData(li, @string);

                if (lineLoadRenderData != null)
                {
                    // Entities built with the 2D data go into the close set and those built with
                    // the 3D data into the far set; objects with no render data are skipped.
                    _lineLoadCloseEntites.AddRange(factory.GetLineLoadEntities(farData, lineLoadRenderData));
                    _lineLoadFarEntites.AddRange(factory.GetLineLoadEntities(closeData, lineLoadRenderData));
                }
            }
        }
    }
}
