/*
 * Relays Render and Unrender for uniform area loads to the UniformAreaLoadsRenderer of every
 * editor viewport in the ViewportsManager given at construction. The manager reference is the only
 * state kept here, and EditorViewports is enumerated again on each call.
 */
using System;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     UniformAreaLoadsForwarder class.
    /// </summary>
    internal sealed class UniformAreaLoadsForwarder : IDisposable, IUniformAreaLoadsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UniformAreaLoadsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">
        ///     <see cref="ViewportsManager"/> object
        ///     containing geometric model viewports.
        /// </param>
        public UniformAreaLoadsForwarder(ViewportsManager viewports)
        {
            // A null manager is rejected here with ArgumentNullException, so the loops below can
            // read EditorViewports without checking for null.
            this._viewports =
                viewports ?? throw new ArgumentNullException(nameof(viewports));
        }

        /// <inheritdoc />
        public void Render()
        {
            // Each viewport's own renderer does the drawing; this loop only forwards the call.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.UniformAreaLoadsRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Unrender mirrors Render one viewport at a time; with no viewports it simply does
            // nothing.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.UniformAreaLoadsRenderer.Unrender();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
