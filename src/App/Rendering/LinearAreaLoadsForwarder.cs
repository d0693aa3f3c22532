using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards linear area load rendering to all editor viewports.
    /// </summary>
    internal sealed class LinearAreaLoadsForwarder : IDisposable, ILinearAreaLoadsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LinearAreaLoadsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public LinearAreaLoadsForwarder(ViewportsManager viewports)
        {
            // Fails fast on a null manager.
            this._viewports =
                viewports ?? throw new ArgumentNullException(nameof(viewports));
        }

        /// <inheritdoc />
        public void Render()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Forwards rendering to each viewport's linear area load renderer.
                viewport.Renderer.LinearAreaLoadsRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the linear area loads in every open editor viewport.
                viewport.Renderer.LinearAreaLoadsRenderer.Unrender();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
