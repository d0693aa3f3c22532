using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards point load rendering to all editor viewports.
    /// </summary>
    internal sealed class PointLoadsForwarder : IDisposable, IPointLoadsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PointLoadsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public PointLoadsForwarder(ViewportsManager viewports)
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
                // Forwards rendering to each viewport's point load renderer.
                viewport.Renderer.PointLoadsRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the point loads in every open editor viewport.
                viewport.Renderer.PointLoadsRenderer.Unrender();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
