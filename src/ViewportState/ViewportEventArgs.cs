/*
 * Abstract base for the viewport event arguments; it stores the viewport exactly as passed in, and
 * that value may be null because it is not checked.
 */
using System;

using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal abstract class ViewportEventArgs : EventArgs
    {
        #region Private Fields

        private readonly IViewport viewport;

        #endregion //Private Fields
        #region Constructors

        protected ViewportEventArgs(IViewport viewport)
        {
            this.viewport = viewport;
        }

        #endregion //Constructors
        #region Public Properties

        public IViewport Viewport => viewport;

        /// <summary>
        /// Returns null when the viewport does not implement IModelEditorViewport, so callers must
        /// check before using it.
        /// </summary>
        public IModelEditorViewport EditorViewport => viewport as IModelEditorViewport;

        #endregion //Public Properties
    }
}
