using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards node rendering to all editor viewports.
    /// </summary>
    internal sealed class NodesForwarder : INodesRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NodesForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public NodesForwarder(ViewportsManager viewports)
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
                // Forwards rendering to each viewport's nodes renderer.
                viewport.Renderer.NodesRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the nodes in every open editor viewport.
                viewport.Renderer.NodesRenderer.Unrender();
            }
        }
    }
}
