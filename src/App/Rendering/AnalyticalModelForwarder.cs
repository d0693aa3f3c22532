using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <summary>
    ///     Forwards analytical model rendering to all editor viewports.
    /// </summary>
    internal sealed class AnalyticalModelForwarder : AnalyticalModelRendererBase
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalyticalModelForwarder" /> class.
        /// </summary>
        /// <param name="viewports">Object containing geometric model viewports.</param>
        public AnalyticalModelForwarder(ViewportsManager viewports)
        {
            // The manager is not checked for null here.
            this._viewports = viewports;
        }

        /// <inheritdoc />
        public void RenderModel()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Forwards rendering to each viewport's analytical model renderer.
                viewport.Renderer.AnalyticalModelRenderer.RenderModel();
            }
        }

        /// <inheritdoc />
        public void ClearLayer()
        {
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                // Clears the analytical model in every open editor viewport.
                viewport.Renderer.AnalyticalModelRenderer.ClearLayer();
            }
        }
    }
}
