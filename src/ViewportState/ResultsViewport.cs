/*
 * Builds its own isolated editing stack: a snapping cache, an EmptyUndoManager, a wall model
 * store, a geometry holder, an outdated-analysis tracker, an editor context, a renderer and a
 * drawing helper. The editor taken from the context serves as the view. Repaint refreshes snapping
 * data from the project and then rebuilds the geometries. Close tears down the base, the renderer
 * and the editor context, in that order.
 */
using EditorSupport;
using App.Diagrams;
using CustomEntities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Viewports.Rendering;
using MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;

namespace ViewportState
{
    internal sealed class ResultsViewport : ViewportBase, MeldaZa.Products.Wall.Viewports.API.IViewport, EditorViewport2, FixedViewport
    {
        #region Private Fields
        private readonly IOutdatableAnalysis modelCalculator;
        private readonly IGeometryHolder renderContext;
        private readonly IWallProjectContext project;
        private readonly IUndoManager undoManager;
        private readonly IIntersectionCollections snappingCache;
        private readonly EditorContext editorContext;
        private ViewportRenderer renderer;
        private readonly DrawingHelper drawingHelper;
        private TemplateEngine engine;
        private TemplateRuntimeViewModel runtimeViewModel;
        #endregion //Private Fields
        #region Constructors
        /// <summary>
        /// Order matters because each object is built from earlier ones through the read-only
        /// properties. For example, Project needs UndoManager and EditorContext needs all five
        /// before it, and any property read before its field is assigned yields null.
        /// </summary>
        public ResultsViewport(MeldaZa.Products.Wall.Services.ISettingsManager settingsManager, IAnalyticalScopeGuard rendererFactory, ISolverController eventBus)
        {
            snappingCache = new SnappingProviderCache(settingsManager);
            undoManager = new EmptyUndoManager();
            project = new WallModelStore(UndoManager);
            renderContext = new GeometryHolder(new GeometryRenderingContext(Project, settingsManager));
            // InformAsync is set to false here, before the tracker is handed to the editor
            // context.
            modelCalculator = new OutdatedTracker(Project, UndoManager, rendererFactory) {InformAsync = false};
            editorContext = new EditorContext(settingsManager, Project, UndoManager, SnappingCache, RenderingContext, AnalyticalModelCalculator, eventBus,
                false, EditorHardwareAccelerationHelper.TopViewport.IsHardwareAccelerationEnabled);
            Renderer = new ModelRenderer(Project, EditorContext, RenderingContext, AnalyticalModelCalculator, eventBus, EditorContext.RenderContext, this);
            // Must come after the renderer is created, since it passes Renderer.Grid into the
            // editor context.
            editorContext.ApplySectionUpdate(Renderer.Grid);
            // Editor is read from EditorContext, so the drawing helper can only be built once the
            // context exists.
            drawingHelper = new DrawingHelper(Editor);
        }
        #endregion //Constructors
        #region Public Properties

        public IOutdatableAnalysis AnalyticalModelCalculator => modelCalculator;
        public IGeometryHolder RenderingContext => renderContext;
        public IWallProjectContext Project => project;
        public IUndoManager UndoManager => undoManager;
        public IIntersectionCollections SnappingCache => snappingCache;
        /// <summary>
        /// The editor control from the context is what hosts receive as this viewport's view.
        /// </summary>
        public override object View => Editor;

        public EditorContext2 EditorContext => editorContext;
        public ViewportRenderer Renderer { get => renderer; private set => renderer = value; }
        public DrawingHelper DrawingHelper => drawingHelper;

        /// <summary>
        /// Neither Engine nor RuntimeViewModel is set by the constructor, so both stay null until a
        /// caller assigns them.
        /// </summary>
        public TemplateEngine Engine { get => engine; set => engine = value; }
        public TemplateRuntimeViewModel RuntimeViewModel { get => runtimeViewModel; set => runtimeViewModel = value; }

        public WallEditor Editor => EditorContext.Editor;
        #endregion //Public Properties
        #region Public Methods
        public void OnReady()
        {

        }
        public void Repaint()
        {
            // The snapping data is refreshed from the project before the geometries are rebuilt.
            snappingCache.UpdateFromModelArgs(Project);
            RenderingContext.Geometry.RebuildGeometries();
        }
        public void FitAll()
        {
            Editor.ZoomFit();
        }
        public override void Close()
        {
            base.Close();
            Renderer.Dispose();
            // Cleared after disposal, so any later read of Renderer returns null.
            Renderer = null;
            // The editor context is disposed last through DisposeSafely, with LogWarning passed in
            // as the warning callback.
            Runtime.Utilities.DisposableExtensions.DisposeSafely(editorContext, Logging2.LogService.LogWarning);
        }
        #endregion //Public Methods
    }
}
