using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards model rendering to all editor viewports.
    /// </summary>
    internal sealed class RendererForwarder : IDisposable, ExtrudedModelRendererBase
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RendererForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public RendererForwarder(ViewportsManager viewports)
        {
            // The manager is not checked for null here.
            this._viewports = viewports;
        }

        /// <summary>
        ///     Renders the model in all viewports with the given mode.
        /// </summary>
        /// <param name="mode">The render mode.</param>
        public void Refresh(RenderMode mode = RenderMode.Forced)
        {
            // Every viewport renders with the same mode. The default mode is Forced, as in the interface.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.RenderExtruded(mode);
            }
        }

        /// <inheritdoc />
        public void RemoveExtrudeLayerEntities()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the whole model render in each viewport.
                viewport.Renderer.PrepareAllRenderers();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
