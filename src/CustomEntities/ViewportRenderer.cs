using System;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace CustomEntities
{
    /// <summary>
    /// The renderers of a model viewport (ModelRenderer) or of all model viewports together
    /// (App.Rendering.ViewportRenderers).
    /// </summary>
    internal interface ViewportRenderer : IDisposable
    {
        ISlabsRenderer SlabsRenderer { get; }
        INodesRenderer NodesRenderer { get; }
        IRestraintsRenderer RestraintsRenderer { get; }
        IUniformAreaLoadsRenderer UniformAreaLoadsRenderer { get; }
        ILinearAreaLoadsRenderer LinearAreaLoadsRenderer { get; }
        IPointLoadsRenderer PointLoadsRenderer { get; }
        ILinearLoadsRenderer LinearLoadsRenderer { get; }
        DynamicDimensionsRendererBase DynamicDimensionsRenderer { get; }
        AnalyticalModelRendererBase AnalyticalModelRenderer { get; }
        EditorMessage Grid { get; }
        ExtrudedModelRendererBase ExtrudedModelRenderer { get; }
        IStiffenersRenderer StiffenersRenderer { get; }
        ContoursRendererBase ContoursRenderer { get; }
        IDiagramsRenderer DiagramsRenderer { get; }
        CombinedDisplacementContoursRendererBase CombinedDisplacementContoursRenderer { get; }

        /// <summary>
        /// Renders the whole model.
        /// </summary>
        void RenderView(bool suppressZoom = false, bool resetSelection = false, bool updateBounds = true);

        /// <summary>
        /// Renders the extruded model with the given mode (only with the Extrude option on).
        /// </summary>
        void RenderExtruded(RenderMode mode);

        /// <summary>
        /// Redraws the loads, slabs and extruded model of the current model.
        /// </summary>
        void UpdateAll();

        /// <summary>
        /// Clears every sub-renderer's entities.
        /// </summary>
        void PrepareAllRenderers();

        /// <summary>
        /// Starts a render scope; the drawing happens once when the outermost scope is disposed.
        /// </summary>
        IDisposable BeginRenderScope();

        /// <summary>
        /// Repaints the editor with the entities it already holds.
        /// </summary>
        void InvalidateEditor();
    }
}
