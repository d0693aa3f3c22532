/*
 * Hosts an Eyeshot viewport for wall models. It keeps an ordered list of core renderers and passes
 * the project context, grid section, analysis and solver objects to each of them. On each
 * background clear it paints white and, once a project is set, recomputes grid-line visual ends.
 * The overlay pass lets every renderer draw only when the grid renderer reports it can calculate
 * dimensions. Camera reset and zoom-fit margin use project data, so they fall back to defaults
 * until SetProjectContext has been called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Diagrams;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.Products.Wall.Viewports.Rendering;
using CustomEntities;
using App.Contours;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.Products.Wall.Editor.Core;

internal sealed class WallEditor : EyeshotEditor
{
    public const viewType HomeView = viewType.Top;
    public const viewType Home3DView = viewType.Axonometric;

    private EditorContext2 _project;
    private readonly DrawingHelper _drawingHelper;
    private readonly GridLineRenderer _gridRenderer;

    public ushort colorKey = 61680;

    public WallEditor(bool flipPlane = true,
        bool enableViewportHardwareAcceleration = true) : base(false, enableViewportHardwareAcceleration, true)
    {
        // With flipPlane the view cube is flipped and the home views are reset to top and
        // axonometric, with a fixed quaternion as the 3D home rotation.
        if (flipPlane)
        {
            FlipViewCubeOrientation();
            ViewHome3DView = viewType.Axonometric;
            ViewHomeView = viewType.Top;
            ViewHome3DRotation = new devDept.Geometry.Quaternion(0.3747372553552721, 0.6936707909727295,
                0.5984996893845881, 0.1420948451092533);
        }

        // The grid renderer is also kept in a field because grid visuals, segment-to-screen
        // conversion and the overlay readiness check read from it. List.ForEach runs renderers in
        // insertion order, so it always goes first.
        _gridRenderer = new GridLineRenderer();
        CoreRenderers.Add(_gridRenderer);

        CoreRenderers.Add(new WallRenderer());
        CoreRenderers.Add(new SlabCoreRenderer());
        CoreRenderers.Add(new OpeningRenderer());
        CoreRenderers.Add(new ColumnCoreRenderer());
        CoreRenderers.Add(new global::App.Contours.PointLoadRenderer());
        CoreRenderers.Add(new global::App.Contours.LinearLoadRenderer());
        CoreRenderers.Add(new InternalDistributionRenderer());
        CoreRenderers.Add(new ContourLegendRenderer());
        CoreRenderers.Add(new SelectionBoundsRenderer());
        CoreRenderers.Add(new AnalysisMethodRenderer());
        CoreRenderers.Add(new global::App.Contours.LinearAreaLoadRenderer());
        CoreRenderers.Add(new DiagramRenderer());

        _drawingHelper = new DrawingHelper(this);
    }

    public IDictionary<Products.Wall.Model.Entities.GridLineModel,
            Tuple<devDept.Geometry.Point3D, devDept.Geometry.Point3D>> GridVisuals
        => _gridRenderer.VisualEnds;

    public List<BaseCoreRenderer> CoreRenderers { get; } = new List<BaseCoreRenderer>();
    public List<Region> RenderedPlates { get; } = new List<Region>();

    public override void ResetCameraParameters()
    {
        // This is null when no project is set or the model has no dimension unit; either case uses
        // the base camera reset.
        var lengthUnit = _project?.ProjectContext.Model.Units.DimensionStructure;
        if (lengthUnit == null)
        {
            base.ResetCameraParameters();
            return;
        }

        var unitSystem = _project.ProjectContext.Model.ModelInfo.UnitSystem;
        // The home framing box is fixed per unit system. US customary frames -7..50 by -7..27 in
        // feet; any other system frames -2..15 by -2..8 in meters. It is passed with the model's
        // dimension unit.
        LengthUnit origDataDisplayLengthUnit = unitSystem == UnitSystem.USCustomary
            ? LengthUnit.Foot
            : LengthUnit.Meter;
        var modelMin = unitSystem == UnitSystem.USCustomary
            ? new devDept.Geometry.Point3D(-7, -7)
            : new devDept.Geometry.Point3D(-2, -2);
        var modelMax = unitSystem == UnitSystem.USCustomary
            ? new devDept.Geometry.Point3D(50, 27)
            : new devDept.Geometry.Point3D(15, 8);

        ZoomToEntity(modelMin, modelMax, origDataDisplayLengthUnit, lengthUnit.Value);
    }

    public override int ZoomFitMarginAddition()
    {
        // The margin is 35 if any node has point loads or a support or spring label, or any linear
        // object has uniform line loads or a support label. Otherwise it is 0, which also applies
        // without a project.
        var any = _project != null && _project.ProjectContext.Model.Nodes.Any(a =>
                      DefinitionsHelper.HasPointLoads(a) || DefinitionsHelper.HasSupportOrSpringLabel(a)) ||
                  _project != null && _project.ProjectContext.Model.LinearObjects.Any(a =>
                      DefinitionsHelper.HasUniformLineLoads(a) || DefinitionsHelper.HasSupportLabel(a));

        if (any)
        {
            return 35;
        }

        return 0;
    }

    public Tuple<devDept.Geometry.Point3D, devDept.Geometry.Point3D> GetSegmentEnds(SegmentData a)
    {
        return _gridRenderer.ConvertSegmentToScreen(a);
    }

    public void SetProjectContext(EditorContext2 editorContext)
    {
        _project = editorContext;
        // The field is stored before the renderers are updated, so camera and margin logic see the
        // same context as every renderer.
        CoreRenderers.ForEach(a => a.SetEditorContext(editorContext));
    }

    public void ApplySectionUpdate(EditorMessage a)
    {
        CoreRenderers.ForEach(b => b.SetGridRenderer(a));
    }

    public void ApplyLoadUpdate(IOutdatableAnalysis a)
    {
        CoreRenderers.ForEach(b => b.SetAnalyticalModelCalculator(a));
    }

    public void ApplySupportUpdate(ISolverController a)
    {
        CoreRenderers.ForEach(b => b.SetSolverResults(a));
    }

    protected void RecalculateWallGeometry()
    {
        if (_project == null)
        {
            return;
        }

        // This runs from ClearBackground on every redraw, so grid ends track the current view
        // before renderers use them.
        _gridRenderer.CalculateVisualEnds();
    }

    protected override void DrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data)
    {
        // All renderer overlays are skipped until grid dimensions are available. The coordinate
        // origin is drawn only while no busy text is shown.
        if (_gridRenderer.CanCalculateDimensions)
        {
            CoreRenderers.ForEach(a => a.RenderOverlay());
        }

        if (string.IsNullOrWhiteSpace(BusyText))
        {
            _drawingHelper.DrawCoordinateOrigin();
        }

        base.DrawOverlay(data);
    }

    protected override void ClearBackground(devDept.Eyeshot.Workspace.DrawSceneParams a)
    {
        // This replaces the base background clear with plain white.
        renderContext.ClearColor(System.Drawing.Color.White);
        RecalculateWallGeometry();
    }

    /// <summary>
    /// Prepare the model space for image export.
    /// </summary>
    /// <param name="size">Size to set regardless of current size</param>
    /// <param name="warmupRender">Whether this is a warmp-up render before exporting an image.</param>
    public override void InitBatchImageExport(Size size, bool warmupRender = false)
    {
        // Tool overlays are turned off before the base export setup, so exported images leave them
        // out.
        DrawToolsOverlay = false;
        base.InitBatchImageExport(size, warmupRender);
    }
}
