using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;

namespace App.Rendering
{
    using CustomEntities;
    /// <inheritdoc />
    /// <summary>
    ///     Restraints renderer class.
    /// </summary>
    internal sealed class RestraintsForwarder : IRestraintsRenderer
    {
        /// <summary>
        ///     The viewports.
        /// </summary>
        private readonly ViewportsManager _viewports;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RestraintsForwarder" />
        ///     class.
        /// </summary>
        /// <param name="viewports">
        ///     <see cref="ViewportsManager">ViewportsManager</see>
        ///     object
        ///     containing geometric model viewports.
        /// </param>
        public RestraintsForwarder(ViewportsManager viewports)
        {
            // No null check is made here, so a null manager only fails on the first Render or
            // Unrender call.
            this._viewports = viewports;
        }


        /// <inheritdoc />
        public void Render()
        {
            // Forwards the call to the restraints renderer of each viewport in the order the
            // manager lists them.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.RestraintsRenderer.Render();
            }
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Clears the supports in every open editor viewport.
            foreach (IModelEditorViewport viewport in this._viewports.EditorViewports)
            {
                viewport.Renderer.RestraintsRenderer.Unrender();
            }
        }
    }
}
