using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards dynamic dimension rendering to all editor viewports.
    /// </summary>
    internal sealed class DynamicDimensionsForwarder : DynamicDimensionsRendererBase
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DynamicDimensionsForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public DynamicDimensionsForwarder(ViewportsManager viewports)
        {
            // The manager is not checked for null here.
            this._viewports = viewports;
        }

        /// <inheritdoc />
        public void Update()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Updates the dynamic dimensions in each viewport.
                viewport.Renderer.DynamicDimensionsRenderer.Update();
            }
        }

        /// <inheritdoc />
        public void ClearEntities()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the dynamic dimensions in every open editor viewport.
                viewport.Renderer.DynamicDimensionsRenderer.ClearEntities();
            }
        }
    }
}
