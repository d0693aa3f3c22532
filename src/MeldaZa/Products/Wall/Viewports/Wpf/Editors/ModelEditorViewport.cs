using App.Diagrams;
using CustomEntities;
using EditorSupport;
using ViewportState;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace MeldaZa.Products.Wall.Viewports.Wpf.Editors
{
    /// <summary>
    /// Editing view of the shared project: the editor context (with the drawing grids) and the
    /// renderer are its own, the project, undo manager, snapping cache, geometry and analysis
    /// tracker are the application's.
    /// </summary>
    internal sealed class ModelEditorViewport : ViewportBase, IModelEditorViewport
    {
        #region Private Fields
        private readonly EditorContext editorContext;
        private ViewportRenderer renderer;
        private readonly DrawingHelper drawingHelper;
        #endregion //Private Fields
        #region Constructors
        public ModelEditorViewport(ISettingsManager settingsManager, IWallProjectContext projectContext, IUndoManager undoManager,
            IIntersectionCollections snappingProviderCache, IGeometryHolder modelRenderingContext, IOutdatableAnalysis analyticalModelCalculator,
            ISolverController solverResults)
        {
            // Edit viewports get the drawing grids (true) and the top viewport's hardware
            // acceleration setting.
            editorContext = new EditorContext(settingsManager, projectContext, undoManager, snappingProviderCache, modelRenderingContext, analyticalModelCalculator, solverResults,
                true, EditorHardwareAccelerationHelper.TopViewport.IsHardwareAccelerationEnabled);
            Renderer = new ModelRenderer(projectContext, editorContext, modelRenderingContext, analyticalModelCalculator, solverResults, editorContext.RenderContext, this);
            // The grid comes from the renderer, so it can only be set up after the renderer exists.
            editorContext.ApplySectionUpdate(Renderer.Grid);
            drawingHelper = new DrawingHelper(Editor);
        }
        #endregion //Constructors
        #region Public Properties

        public override object View => Editor;

        public EditorContext2 EditorContext => editorContext;
        public ViewportRenderer Renderer { get => renderer; private set => renderer = value; }
        public DrawingHelper DrawingHelper => drawingHelper;

        public WallEditor Editor => editorContext.Editor;
        #endregion //Public Properties
        #region Public Methods

        public void UpdateHeader()
        {
            string header = ScopeSettings.ActiveScope?.GetViewportTitle(this);
            // A blank title leaves the previous header in place.
            if (!string.IsNullOrWhiteSpace(header))
            {
                Host.Header = header;
            }
        }

        public void OnViewPortModelChanged()
        {
            Renderer?.RenderView(true);
        }

        public void OnViewportVisibilityChanged()
        {
            // What is shown changed, not the model, so the bounds are kept.
            Renderer?.RenderView(true, false, false);
        }

        public void StopWorkingAnimation()
        {
            Editor.BusyText = null;
            Editor.Invalidate();
        }

        public override void Close()
        {
            // The renderer is disposed before the editor context it was built with.
            base.Close();
            Renderer.Dispose();
            Renderer = null;
            Runtime.Utilities.DisposableExtensions.DisposeSafely(editorContext, Logging2.LogService.LogWarning);
        }
        #endregion //Public Methods
    }
}
