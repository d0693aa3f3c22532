using App.Diagrams;
using devDept.Graphics;
using EditorSupport;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Core;

namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    /// <summary>
    /// The base renderer to be used by all different renderers.
    /// </summary>
    internal class BaseCoreRenderer
    {
        /// <summary>
        /// Gets or sets the editor context.
        /// </summary>
        /// <value>The editor context.</value>
        protected EditorContext2 EditorContext { get; private set; }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        /// <value>The editor.</value>
        protected WallEditor Editor { get; private set; }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected RenderContextBase Context => Editor?.renderContext;

        /// <summary>
        /// Gets the viewport options.
        /// </summary>
        /// <value>The viewport options.</value>
        protected ViewportSettings ViewportOptions => EditorContext.ViewportOptions;

        /// <summary>
        /// Gets the render options.
        /// </summary>
        /// <value>The render options.</value>
        protected WallRenderOptions RenderOptions => EditorContext.RenderOptions;

        /// <summary>
        /// Gets the model context.
        /// </summary>
        /// <value>The model context.</value>
        protected IGeometryHolder ModelContext => EditorContext.ModelContext;

        /// <summary>
        /// Gets the solver results.
        /// </summary>
        /// <value>The solver results.</value>
        protected ISolverController SolverResults { get; private set; }

        /// <summary>
        /// Gets the grid renderer.
        /// </summary>
        /// <value>The grid renderer.</value>
        protected EditorMessage GridRenderer { get; private set; }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>The project.</value>
        protected IWallProjectContext Project => EditorContext.ProjectContext;

        /// <summary>
        /// Gets or sets the wall calculator.
        /// </summary>
        /// <value>The wall calculator.</value>
        protected IOutdatableAnalysis AnalyticalModelCalculator { get; private set; }
        
        /// <summary>
        /// True when any of extrude, mesh, contours or diagrams is switched on.
        /// </summary>
        protected bool IsExtrudeOrMeshOrResults => RenderOptions.Extrude || RenderOptions.ShowMesh ||
                                                   RenderOptions.ShowContours || RenderOptions.ShowDiagrams;

        protected bool IsExtrudeOrMeshOrContours =>
            RenderOptions.Extrude || RenderOptions.ShowMesh || RenderOptions.ShowContours;

        /// <summary>
        /// Deformed contours count only while contours themselves are shown.
        /// </summary>
        protected bool IsDeformedContourShown => RenderOptions.ShowContours && RenderOptions.ContoursShowDeformed;

        /// <summary>
        /// Indicates whether the dimensions can be calculated.
        /// </summary>
        /// <value><c>true</c> if this instance can calculate dimensions; otherwise, <c>false</c>.</value>
        public bool CanCalculateDimensions => GridRenderer?.SmartGridBox != null;

        /// <summary>
        /// Sets the editor context.
        /// </summary>
        /// <param name="editor">The editor context.</param>
        public virtual void SetEditorContext(EditorContext2 editor)
        {
            EditorContext = editor;
            // Editor is null whenever a null context is set, so Context then evaluates to null as
            // well.
            Editor = EditorContext?.Editor;
        }

        /// <summary>
        /// Attaches the grid renderer.
        /// </summary>
        /// <param name="gridRenderer">The grid renderer.</param>
        public void SetGridRenderer(EditorMessage gridRenderer)
        {
            GridRenderer = gridRenderer;
        }

        /// <summary>
        /// Attaches the wall calculator.
        /// </summary>
        /// <param name="analyticalModelCalculator">The wall calculator.</param>
        public void SetAnalyticalModelCalculator(IOutdatableAnalysis analyticalModelCalculator)
        {
            AnalyticalModelCalculator = analyticalModelCalculator;
        }

        /// <summary>
        /// Attaches the solver results.
        /// </summary>
        /// <param name="solverresults">The solver results.</param>
        public void SetSolverResults(ISolverController solverresults)
        {
            SolverResults = solverresults;
        }

        /// <summary>
        /// Renders the overlay.
        /// </summary>
        public virtual void RenderOverlay()
        {
        }

        /// <summary>
        /// Gets a size scaled to the screen according to the grid bounding box.
        /// </summary>
        /// <param name="scale">The scale value used when calculating the size according to the screen.</param>
        /// <returns>The scaled size.</returns>
        protected double GetTextSize(double scale = 0.045)
        {
            // Needs both the editor context and a grid renderer with a smart grid box; with either
            // missing this call throws.
            return BaseRenderer.CalculateScaleFactor(EditorContext.ProjectContext, GridRenderer.SmartGridBox, scale) *
                   RenderOptions.BatchProcessingTextCoefficient;
        }
    }
}
