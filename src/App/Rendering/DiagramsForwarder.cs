using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards diagram rendering to all editor viewports.
    /// </summary>
    internal sealed class DiagramsForwarder : IDisposable, IDiagramsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DiagramsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public DiagramsForwarder(ViewportsManager viewports)
        {
            // The manager is not checked for null here.
            this._viewports = viewports;
        }

        /// <inheritdoc />
        public void RefreshDiagrams()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Forwards rendering to each viewport's diagrams renderer.
                viewport.Renderer.DiagramsRenderer.RefreshDiagrams();
            }
        }

        /// <inheritdoc />
        public void ClearDiagrams()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.DiagramsRenderer.ClearDiagrams();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposing this forwarder disposes the diagram renderers of every viewport open at
            // that moment. After that, those viewports should not render diagrams.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.DiagramsRenderer.Dispose();
            }
        }
    }
}
