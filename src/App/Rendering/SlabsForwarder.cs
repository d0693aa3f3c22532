using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards slab rendering to all editor viewports.
    /// </summary>
    internal sealed class SlabsForwarder : ISlabsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SlabsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public SlabsForwarder(ViewportsManager viewports)
        {
            // Fails fast on a null manager.
            this._viewports =
                viewports ?? throw new ArgumentNullException(nameof(viewports));
        }

        /// <inheritdoc />
        public void Reset()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Updates the slabs already built in each viewport, without rebuilding them.
                viewport.Renderer.SlabsRenderer.Reset();
            }
        }

        /// <inheritdoc />
        public void Render()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Each viewport also rebuilds its own cached plate list during Render.
                viewport.Renderer.SlabsRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Each viewport also empties its cached plate list during Unrender.
                viewport.Renderer.SlabsRenderer.Unrender();
            }
        }
    }
}
