/*
 * Fans each stiffener rendering call out to every editor viewport held by a ViewportsManager, so
 * callers can drive all viewports through one IStiffenersRenderer. Each method loops over
 * EditorViewports and calls the method of the same name on that viewport's StiffenersRenderer, in
 * enumeration order. When there are no viewports, a call does nothing.
 */
using System;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <inheritdoc />
    /// <summary>
    ///     StiffenersForwarder class.
    /// </summary>
    internal sealed class StiffenersForwarder : IStiffenersRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StiffenersForwarder" />
        ///     class.
        /// </summary>
        /// <param name="viewports">
        ///     <see cref="ViewportsManager">ViewportsManager</see>
        ///     Object containing geometric model viewports.
        /// </param>
        public StiffenersForwarder(ViewportsManager viewports)
        {
            // The manager is the only state kept here; the viewport list is read from it on every
            // call rather than cached.
            this._viewports = viewports;
        }

        /// <inheritdoc />
        public void Prepare()
        {
            // Prepare, Render, Unrender and Refresh each visit every viewport before returning,
            // and an exception from one viewport leaves the loop, so the remaining viewports are
            // not reached.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.StiffenersRenderer.Prepare();
            }
        }

        /// <inheritdoc />
        public void Render()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.StiffenersRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.StiffenersRenderer.Unrender();
            }
        }

        /// <inheritdoc />
        public void Refresh()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.StiffenersRenderer.Refresh();
            }
        }
    }
}
