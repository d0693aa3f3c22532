/*
 * Drives one editor viewport by coordinating a set of sub-renderers: grid, slabs, nodes, loads,
 * restraints, stiffeners, extruded model, analytical model, contours and diagrams. Each public
 * render entry point first checks IsRenderingPrevented, then runs its work through
 * RunInvokableAction, which creates the control handle if needed and swallows exceptions once the
 * editor is disposed. Inside that work, BeginRenderScope refills the shared RenderContext2 from
 * the project model and settings, which every sub-renderer then reads. A counter makes only the
 * outermost scope reload the context, so nested calls, such as RenderView invoking
 * QueueSlabLoadsRender, reuse the data already loaded.
 */
using EditorSupport;
using System;
using System.Linq;
using System.Threading;
using Logging2;
using App.UnitDisplay;
using devDept.Eyeshot;
using devDept.Graphics;
using App.Diagrams;
using PointComparison;
using CustomEntities;
using Runtime.Utilities;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;

namespace MeldaZa.Products.Wall.Viewports.Rendering;

internal sealed class ModelRenderer : BaseRenderer, IDisposable, ViewportRenderer
{
    private readonly EditorContext2 _editorContext;
    private readonly IGeometryHolder _modelRenderingContext;
    private readonly IOutdatableAnalysis _analyticalModelCalculator;
    private readonly RenderContext2 _renderContext;
    private readonly IViewport? _parentViewport;

    /// <summary>
    /// Depth of open RenderScope instances. While it is above zero, BeginRenderScope returns null
    /// and skips LoadRenderContext.
    /// </summary>
    private int _renderLock;

    private readonly ISlabsRenderer _slabsRenderer;
    private readonly INodesRenderer _nodesRenderer;
    private readonly IRestraintsRenderer _restraintsRenderer;
    private readonly IUniformAreaLoadsRenderer _uniformAreaLoadsRenderer;
    /// <summary>
    /// Not readonly because the LinearAreaLoadsRenderer setter can replace it. Dispose and
    /// PrepareAllRenderers act on whichever instance is current at that moment.
    /// </summary>
    private ILinearAreaLoadsRenderer _linearAreaLoadsRenderer;
    private readonly IPointLoadsRenderer _pointLoadsRenderer;
    private readonly ILinearLoadsRenderer _linearLoadsRenderer;
    private readonly DynamicDimensionsRendererBase _dynamicDimensionsRenderer;
    private readonly AnalyticalModelRendererBase _analyticalModelRenderer;
    private readonly EditorMessage _grid;
    private readonly ExtrudedModelRendererBase _extrudedModelRenderer;
    private readonly IStiffenersRenderer _stiffenersRenderer;
    private readonly ContoursRendererBase _contoursRenderer;
    private readonly IDiagramsRenderer _diagramsRenderer;
    private readonly CombinedDisplacementContoursRendererBase _combinedDisplacementContoursRenderer;

    /// <summary>
    /// The base constructor runs first, so Editor, Settings and ProjectContext are available to the
    /// helpers. Each sub-renderer built here that takes _renderContext receives the same instance,
    /// so a single LoadRenderContext call feeds all of them.
    /// </summary>
    public ModelRenderer(IWallProjectContext projectContext, EditorContext2 editorContext, IGeometryHolder modelRenderingContext, IOutdatableAnalysis analyticalModelCalculator, ISolverController solverResults, RenderContext2 renderContext, IViewport? parentViewport = null) : base(projectContext, editorContext, null)
    {
        _editorContext = editorContext;
        _modelRenderingContext = modelRenderingContext;
        _renderContext = renderContext;
        _parentViewport = parentViewport;
        _analyticalModelCalculator = analyticalModelCalculator;

        _grid = new GridRenderer(projectContext, editorContext, _renderContext);
        _slabsRenderer = new SlabsRenderer(projectContext, editorContext, _renderContext);
        _nodesRenderer = new NodeRenderer(projectContext, editorContext, _renderContext);
        _pointLoadsRenderer = new PointLoadRenderer(projectContext, editorContext, _renderContext);
        _dynamicDimensionsRenderer = new SelectionDimensionRenderer(projectContext, editorContext, Grid);
        _linearLoadsRenderer = new LinearLoadRenderer(projectContext, editorContext, _renderContext);
        _uniformAreaLoadsRenderer = new UniformAreaLoadRenderer(projectContext, editorContext, Grid, modelRenderingContext, _renderContext);
        _linearAreaLoadsRenderer = new LinearAreaLoadRenderer(projectContext, editorContext, _renderContext);
        _extrudedModelRenderer = new ExtrudedModelRenderer(projectContext, editorContext);
        _restraintsRenderer = new RestraintsRenderer2(projectContext, editorContext, _renderContext);
        _stiffenersRenderer = new StiffenersRenderer2(projectContext, editorContext);
        _analyticalModelRenderer = new AnalyticalModelRenderer(projectContext, editorContext, analyticalModelCalculator);
        _contoursRenderer = new ContoursRenderer(projectContext, editorContext, solverResults, Grid);
        _combinedDisplacementContoursRenderer = new CombinedDisplacementContoursRenderer(projectContext, editorContext, solverResults, Grid);
        _diagramsRenderer = new DiagramsRenderer(projectContext, editorContext, solverResults);
    }

    public ISlabsRenderer SlabsRenderer => _slabsRenderer;
    public INodesRenderer NodesRenderer => _nodesRenderer;
    public IRestraintsRenderer RestraintsRenderer => _restraintsRenderer;
    public IUniformAreaLoadsRenderer UniformAreaLoadsRenderer => _uniformAreaLoadsRenderer;
    public ILinearAreaLoadsRenderer LinearAreaLoadsRenderer
    {
        get => _linearAreaLoadsRenderer;
        set => _linearAreaLoadsRenderer = value;
    }
    public IPointLoadsRenderer PointLoadsRenderer => _pointLoadsRenderer;
    public ILinearLoadsRenderer LinearLoadsRenderer => _linearLoadsRenderer;
    public DynamicDimensionsRendererBase DynamicDimensionsRenderer => _dynamicDimensionsRenderer;
    public AnalyticalModelRendererBase AnalyticalModelRenderer => _analyticalModelRenderer;
    public EditorMessage Grid => _grid;
    public ExtrudedModelRendererBase ExtrudedModelRenderer => _extrudedModelRenderer;
    public IStiffenersRenderer StiffenersRenderer => _stiffenersRenderer;
    public ContoursRendererBase ContoursRenderer => _contoursRenderer;

    public IDiagramsRenderer DiagramsRenderer => _diagramsRenderer;
    public CombinedDisplacementContoursRendererBase CombinedDisplacementContoursRenderer => _combinedDisplacementContoursRenderer;

    /// <summary>
    /// Partial refresh of nodes, point loads and restraints only. It ends with InvalidateEditor,
    /// which rechecks the prevention conditions before repainting.
    /// </summary>
    public void QueueBasicRender()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            ApplyCameraPosition();
            NodesRenderer.Render();
            PointLoadsRenderer.Render();
            RestraintsRenderer.Render();
            InvalidateEditor();
        });
    }

    /// <summary>
    /// Runs only when the Extrude option is on. UpdateAll calls this from inside its own scope, so
    /// here BeginRenderScope returns null and the context loaded by UpdateAll is reused.
    /// </summary>
    public void RenderExtruded(RenderMode mode)
    {
        if (!IsRenderingPrevented() && _renderContext.Options.Extrude)
        {
            RunInvokableAction(() =>
            {
                using var _ = BeginRenderScope();

                // Called after the scope opens, so LoadRenderContext has already called
                // Grid.ResetGrid and populated the render data.
                SelectConfiguredGridBox();
                ApplyCameraPosition();
                ExtrudedModelRenderer.Refresh(mode);
                ZoomToModelObjects();
                InvalidateEditor();
            });
        }
    }

    public void ClearTextTextureCache()
    {
        Editor.TextTextureCache.EmptyCache();
    }

    /// <summary>
    /// Only schedules a repaint through Invalidate on the editor; it does not re-render any
    /// entities.
    /// </summary>
    public void InvalidateEditor()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(RefreshViewport);
    }

    public void FocusEditor()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        Editor.SetFocus(null);
    }

    public void ZoomToFitExtents()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        // An InvalidOperationException raised by ZoomFitExt is logged as a warning and not
        // propagated. Any other exception type still reaches the caller.
        try
        {
            Editor.ZoomFitExt(false, true);
        }
        catch (InvalidOperationException e)
        {
            LogService.LogWarning("", e);
        }
    }

    public void ZoomToWorkspace()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        Editor.ZoomToWorkspace();
    }

    /// <summary>
    /// Empties every sub-renderer's output. Unlike the render methods, it neither checks
    /// IsRenderingPrevented nor goes through RunInvokableAction. The linear loads renderer is
    /// refreshed here rather than unrendered.
    /// </summary>
    public void PrepareAllRenderers()
    {
        Grid.ClearGrid();
        SlabsRenderer.Unrender();
        NodesRenderer.Unrender();
        PointLoadsRenderer.Unrender();
        DynamicDimensionsRenderer.ClearEntities();
        LinearLoadsRenderer.Refresh();
        UniformAreaLoadsRenderer.Unrender();
        LinearAreaLoadsRenderer.Unrender();
        ExtrudedModelRenderer.RemoveExtrudeLayerEntities();
        RestraintsRenderer.Unrender();
        StiffenersRenderer.Unrender();
        AnalyticalModelRenderer.ClearLayer();
        ContoursRenderer.Clear();
        CombinedDisplacementContoursRenderer.ClearContours();
        DiagramsRenderer.ClearDiagrams();
    }

    /// <summary>
    /// Full redraw of the whole viewport. suppressZoom skips the final fit-to-extents, but only
    /// when ZoomToModelOnNextRender is false. resetSelection clears the selection before the
    /// context is loaded. updateBounds controls the closing repaint and bounding-box update.
    /// </summary>
    public void RenderView(bool suppressZoom = false, bool resetSelection = false, bool updateBounds = true)
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            // Clearing happens before BeginRenderScope, so the context loaded next already
            // reflects the emptied selection.
            if (resetSelection)
            {
                ClearSelection();
            }

            using var _ = BeginRenderScope();

            ApplyCameraPosition();
            SelectConfiguredGridBox();
            // Set before any entities are drawn, so the sub-renderers that run during this pass
            // see the flag as true.
            EditorContext.ViewportOptions.AlreadyRendered = true;
            Grid.DrawGrid();
            SlabsRenderer.Render();

            ContoursRenderer.Render();
            DiagramsRenderer.RefreshDiagrams();
            CombinedDisplacementContoursRenderer.RenderContours();
            AnalyticalModelRenderer.RenderModel();
            ExtrudedModelRenderer.Refresh(RenderMode.Recreate);
            NodesRenderer.Render();
            RestraintsRenderer.Render();
            StiffenersRenderer.Render();

            // A nested call: its own BeginRenderScope returns null because this scope is still
            // open, so it renders the loads with the context loaded here.
            QueueSlabLoadsRender();
            SlabsRenderer.Reset();

            // Camera parameters are reset only for an empty model (nothing to zoom to).
            if (ProjectContext.Model.IsModelEmpty())
            {
                Editor.ResetCameraParameters();
            }

            // Adds boundary entities around the padded model box; the bounding box is then
            // recomputed so the zoom that follows covers them.
            ZoomToModelObjects();
            Editor.AdjustNearAndFarPlanes();
            Editor.Entities.UpdateBoundingBox();

            // A pending request to zoom to the model is deferred to the application thread rather
            // than run inline. The flag is cleared right after, so the request fires once,
            // whatever suppressZoom is.
            if (ViewportOptions.ZoomToModelOnNextRender)
            {
                LayoutHelper.BeginInvokeOnApplicationThread(ZoomToFitExtents);
            }
            else if (!suppressZoom)
            {
                ZoomToFitExtents();
            }

            ViewportOptions.ZoomToModelOnNextRender = false;

            if (updateBounds) 
            {
                InvalidateEditor();

                Editor.Entities.UpdateBoundingBox();
            }
        });
    }

    /// <summary>
    /// Renders all load types, then redraws the slabs and calls Reset on them, so slab geometry is
    /// drawn after the loads in the same pass. This is the same slab step that RenderView and
    /// UpdateAll use.
    /// </summary>
    public void QueueSlabLoadsRender()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            RenderAreaLoads();
            RenderUniformAreaLoads();
            RenderLinearLoads();
            RenderPointLoads();

            SlabsRenderer.Render();
            SlabsRenderer.Reset();
        });
    }

    /// <summary>
    /// Same as QueueSlabLoadsRender, but leaves out linear loads and point loads.
    /// </summary>
    public void QueueAreaLoadsRender()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            RenderAreaLoads();
            RenderUniformAreaLoads();

            SlabsRenderer.Render();
            SlabsRenderer.Reset();
        });
    }

    /// <summary>
    /// Renders linear loads and restraints together with the stiffeners, without touching slabs or
    /// nodes.
    /// </summary>
    public void QueueStiffenersRender()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            ApplyCameraPosition();
            StiffenersRenderer.Render();
            LinearLoadsRenderer.Render();
            RestraintsRenderer.Render();
        });
    }

    /// <summary>
    /// After refreshing the area loads and slabs, RenderExtruded runs in Update mode, and only if
    /// the Extrude option is on. The final InvalidateEditor repaints regardless of whether
    /// extrusion happened.
    /// </summary>
    public void UpdateAll()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            ApplyCameraPosition();
            SelectConfiguredGridBox();

            RenderAreaLoads();
            RenderUniformAreaLoads();

            SlabsRenderer.Render();
            SlabsRenderer.Reset();

            RenderExtruded(RenderMode.Update);

            InvalidateEditor();
        });
    }

    public void QueueGridRender()
    {
        if (IsRenderingPrevented())
        {
            return;
        }

        // QueueSlabLoadsRender runs nested here, so it shares this scope's freshly loaded context
        // instead of reloading it.
        RunInvokableAction(() =>
        {
            using var _ = BeginRenderScope();

            ApplyCameraPosition();
            SelectConfiguredGridBox();
            RenderGrid();
            QueueSlabLoadsRender();
            RenderRestraints();
            ZoomToModelObjects();
        });
    }

    public void ClearSelection()
    {
        EditorContext.Selection.TryClearSelection();
    }

    /// <summary>
    /// Returns null for nested calls. A using declaration on null is legal and disposes nothing, so
    /// nested callers neither reload the context nor change the counter. The context is loaded
    /// before the RenderScope increments the lock.
    /// </summary>
    public IDisposable? BeginRenderScope()
    {
        if (_renderLock > 0)
        {
            return null;
        }

        LoadRenderContext();

        return new RenderScope(this);
    }

    /// <summary>
    /// Reapplies grid line selection from the current render context. LoadRenderContext calls this
    /// as its final step.
    /// </summary>
    public void ApplySettings()
    {
        GridSelectionHelper.SelectGridLines(_renderContext, _editorContext);
    }

    #region Helpers

    /// <summary>
    /// Defaults to perspective. When the Extrude option is on, the general settings choose
    /// perspective or orthographic. The near and far planes are adjusted only when the mode
    /// actually changes.
    /// </summary>
    private void ApplyCameraPosition()
    {
        projectionType mode = projectionType.Perspective;

        if (_renderContext.Options.Extrude)
        {
            mode = Settings.GeneralSettings.ExtrudeCameraType == WallCameraType.Perspective ? projectionType.Perspective : projectionType.Orthographic;
        }

        if (Editor.Camera.ProjectionMode != mode)
        {
            Editor.Camera.ProjectionMode = mode;
            Editor.AdjustNearAndFarPlanes();
        }
    }

    /// <summary>
    /// Forces creation of the control's handle, so that the render work runs against a created
    /// control even before it has been shown.
    /// </summary>
    private void InitializeEditorHandle()
    {
        if (!Editor.HandleCreated)
        {
            Editor.CreateControl();
        }
    }

    /// <summary>
    /// Every exception is caught. It is rethrown only while the editor is alive, so errors raised
    /// after the editor is disposed during teardown are silently dropped.
    /// </summary>
    private void RunInvokableAction(Action action)
    {
        try
        {
            InitializeEditorHandle();

            action();
        }
        catch (Exception)
        {
            if (!Editor.IsDisposed)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Check rendering conditions
    /// </summary>
    /// <returns>Indicates if rendering conditions are prevented</returns>
    private bool IsRenderingPrevented()
    {
        // Returns true if any one of four conditions holds: the parent viewport (when there is
        // one) is marked for closing, the editor is disposed, or one of the two project-context
        // checks is true. Without a parent viewport, the first condition counts as false.
        return (_parentViewport?.MarkedForClosing ?? false) || 
               Editor.IsDisposed || 
               ProjectContext.CanSaveProject() || 
               ProjectContext.IsUpdatingDefinitions;
    }

    private void ZoomToModelObjects()
    {
        ZoomToBoundingBox();
    }

    /// <summary>
    /// Pads the model box before zooming. The scale is half the larger side: a box 10 wide and 4
    /// high gives 0.5 × 10 = 5 for EnlargeBy. If the width or height is still 30 or less after
    /// that, a further EnlargeBy with 15 in two of its four slots is applied, for each such side.
    /// </summary>
    private void ZoomToBoundingBox()
    {
        BoundingBoxData boundingBox = ProjectContext.Model.BoundingBox.ToBoundingBoxData();

        var scale = Math.Max(boundingBox.Width, boundingBox.Height) * 0.5;

        boundingBox.EnlargeBy(scale);

        if (boundingBox.Width <= 30d)
        {
            boundingBox.EnlargeBy(15, 15, 0, 0);
        }
        if (boundingBox.Height <= 30d)
        {
            boundingBox.EnlargeBy(0, 0, 15, 15);
        }

        var bottomLeft = Converter.ConvertD3D(boundingBox.BottomLeft);
        var topRight = Converter.ConvertD3D(boundingBox.TopRight);

        // The corners of the padded box are passed to AddFakeEntitiesAtBoundaryPoints before the
        // bounding box is updated, so the padded region becomes part of the editor's extents.
        Editor.AddFakeEntitiesAtBoundaryPoints(bottomLeft, topRight);

        Editor.UpdateBoundingBox();
    }

    private void RefreshViewport()
    {
        _editorContext.Editor.Invalidate();
    }

    /// <summary>
    /// Resets the grid only when no SmartGridBox exists; an existing grid box is left as it is.
    /// </summary>
    private void SelectConfiguredGridBox()
    {
        if (Grid.SmartGridBox == null)
        {
            Grid.ResetGrid();
        }
    }

    private void RenderGrid()
    {
        Grid.DrawGrid();
    }

    private void RenderUniformAreaLoads()
    {
        UniformAreaLoadsRenderer.Render();
    }

    private void RenderPointLoads()
    {
        PointLoadsRenderer.Render();
    }

    private void RenderLinearLoads()
    {
        LinearLoadsRenderer.Render();
    }

    private void RenderAreaLoads()
    {
        LinearAreaLoadsRenderer.Render();
    }

    private void RenderRestraints()
    {
        RestraintsRenderer.Render();
    }
    
    /// <summary>
    /// Uses Interlocked to change the owner's counter. Each scope adds one on construction and
    /// subtracts one on Dispose, so the lock returns to zero only after every scope has been
    /// disposed.
    /// </summary>
    private sealed class RenderScope : IDisposable
    {
        private readonly ModelRenderer _owner;

        public RenderScope(ModelRenderer owner)
        {
            _owner = owner;
            Interlocked.Increment(ref owner._renderLock);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref _owner._renderLock);
        }
    }

    #endregion

    /// <summary>
    /// Disposes seven of the sub-renderers through DisposeSafely, which logs failures as warnings.
    /// The null-conditional operators let disposal continue past a null LinearAreaLoadsRenderer set
    /// through the property.
    /// </summary>
    public void Dispose()
    {
        ExtrudedModelRenderer?.DisposeSafely(LogService.LogWarning);
        ContoursRenderer?.DisposeSafely(LogService.LogWarning);
        DiagramsRenderer?.DisposeSafely(LogService.LogWarning);
        LinearAreaLoadsRenderer?.DisposeSafely(LogService.LogWarning);
        LinearLoadsRenderer?.DisposeSafely(LogService.LogWarning);
        PointLoadsRenderer?.DisposeSafely(LogService.LogWarning);
        UniformAreaLoadsRenderer?.DisposeSafely(LogService.LogWarning);
    }

    /// <summary>
    /// Rebuilds the shared render context from scratch for one outermost render scope. The order of
    /// steps matters: the storage model is created before the definitions cache that is built from
    /// it, and the model bounding box is refreshed before it is copied.
    /// </summary>
    private void LoadRenderContext()
    {
        _renderContext.Editor = Editor;
        _renderContext.ObjectsSettings = Settings.ObjectsSettings;
        _renderContext.GeneralSettings = Settings.GeneralSettings;
        _renderContext.GridLineSettings = Settings.GridSettings;
        _renderContext.Options = Options;
        // Render data and temporary assignments are cleared before being refilled, so entries from
        // the previous pass do not build up across renders.
        _renderContext.WallRenderData.ClearAll();
        _renderContext.Model = ProjectContext.Model.ToStorageModel();

        _renderContext.Definitions = new DefinitionsCacheCore(_renderContext.Model);
        _renderContext.Units = new UnitDisplaySettings(ProjectContext.Model.Units);
        _renderContext.TemporaryAssignments.ClearAll();
        // The project's temporary assignments are re-keyed by id into the context: shapes by their
        // plate id, stiffener supports by their linear-object id, and nodes by their id.
        _renderContext.TemporaryAssignments.PlateAssignments.AddFromItems(
            ProjectContext.TemporaryAssignments.ShapeAssignments,
            x => x.Key.Assignments.PlateId,
            x => x.Value);
        _renderContext.TemporaryAssignments.StiffenerAssignments.AddFromItems(
            ProjectContext.TemporaryAssignments.StiffenerAssignments,
            x => x.Key,
            x => x.Value);
        _renderContext.TemporaryAssignments.StiffenerSupportAssignments.AddFromItems(
            ProjectContext.TemporaryAssignments.StiffenerSupportAssignments,
            x => x.Key.LinearObjectAssignments.Id,
            x => x.Value);
        _renderContext.TemporaryAssignments.NodeSupportAssignments.AddFromItems(
            ProjectContext.TemporaryAssignments.NodeSupportAssignments,
            x => x.Key.Id,
            x => x.Value);
        _renderContext.TemporaryAssignments.NodeSpringsAssignments.AddFromItems(
            ProjectContext.TemporaryAssignments.NodeSpringsAssignments,
            x => x.Key.Id,
            x => x.Value);
        _renderContext.WallRenderData.LinearObjects.AddRange(ProjectContext.Model.LinearObjects);

        ProjectContext.Model.BoundingBox.RefreshBoundingBox();
        _renderContext.WallRenderData.ModelBoundingBox = ProjectContext.Model.BoundingBox.ToBoundingBoxData();

        // The grid is reset before its SmartGridBox is read, so the workspace bounds and the
        // maximum model dimension come from the current grid box.
        Grid.ResetGrid();
        _renderContext.WallRenderData.WorkspaceBoundingBox = GetRenderBounds(Grid.SmartGridBox);
        _renderContext.WallRenderData.MaxModelDimension = GridSelectionHelper.GetBoundingSize(Grid.SmartGridBox, ProjectContext.Model);

        _renderContext.WallRenderData.GridLines.AddRange(ProjectContext.Model.GridLines);

        // BeginRender is called on the grid before the editor's grid segments are merged into the
        // render data.
        Grid.BeginRender();

        _renderContext.WallRenderData.GridLinesSegments.Merge(_editorContext.GridSegments);

        // The grid is hidden only while diagrams are shown and the selected diagram item is
        // something other than a stiffener internal-force diagram. For any other kind of selected
        // item, or when no diagram is shown, the grid stays visible.
        _renderContext.WallRenderData.HideGrid = Options.ShowDiagrams &&
            EditorContext.Diagrams.SelectedItem is DiagramTreeItem diagramItem &&
            diagramItem.Category != DiagramCategory.StiffenerInternalForce;

        _renderContext.Settings.NumberOfPointInCircleRendering = Settings.NumberOfPointInCircleRendering;
        _renderContext.Settings.SelectionColor = Settings.SelectionColor;
        _renderContext.Settings.NodeSize = Settings.NodeSize;
        _renderContext.Settings.SelectedNodeSize = Settings.SelectedNodeSize;
        _renderContext.AnalyticalModel = _analyticalModelCalculator.AnalyticalModel;
        _renderContext.WallRenderData.SnappingCacheNodePoints.AddRange(_editorContext.SnappingCache.NodePoints.Select(x => x.Node));

        _renderContext.Geometry.ClearPlates();
        _renderContext.Geometry.Plates = _modelRenderingContext.Geometry.GetGeometryMap();

        // Only solid shapes get a centroid entry, keyed by plate id, so a repeated plate id
        // overwrites the earlier entry. When no centroid point exists, IsCentroidInsideShape is
        // false and the inside test is skipped.
        foreach (var shape in ProjectContext.Model.Shapes)
        {
            if (shape.Assignments.PlateType != ShapeType.Solid)
            {
                continue;
            }

            var point = shape.GetShapeCentroidPoint();
            _renderContext.Geometry.SolidsCentroids[shape.Assignments.PlateId] =
                new CentroidInfo
                {
                    Centroid = point,
                    IsCentroidInsideShape = point.HasValue && shape.IsNotPlaneShapeAndPointInsideShape(point.Value)
                };
        }

        // Runs last, so grid line selection works from the fully loaded context.
        ApplySettings();
    }
}
