using System;
using App.Diagrams;
using CustomEntities;
using App.Rendering;
using EditorSupport;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using PointComparison;

namespace CustomEntities
{
    /// <inheritdoc />
    internal sealed class PointLoadRenderer : BaseRenderer, IDisposable, IPointLoadsRenderer
    {
        /// <summary>
        ///     The values renderer.
        /// </summary>
        private readonly PointLoadRenderHelper _pointLoadRenderHelper;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PointLoadRenderer" /> class.
        /// </summary>
        /// <param name="projectContext"><see cref="IWallProjectContext" /> containing information about the model being viewed/edited.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        /// <param name="renderContext"><see cref="RenderContext2" /> containing information about the model renderer.</param>
        public PointLoadRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            RenderContext2 renderContext) : base(projectContext, editorContext,
            renderContext
        )
        {
            // Each renderer owns its own helper, tied to the render context of one viewport.
            _pointLoadRenderHelper = new PointLoadRenderHelper(renderContext);
        }

        /// <inheritdoc />
        public void Render()
        {
            // Asks the helper to rebuild the point load entities for this viewport from the
            // current model.
            _pointLoadRenderHelper.UpdateRendering();
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Clears only this viewport's point load entities. The helper stays usable for a later
            // Render.
            _pointLoadRenderHelper.ClearRenderEntities();
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The null check allows Dispose to run even if construction failed before the helper
            // was assigned.
            _pointLoadRenderHelper?.Dispose();
        }
    }
}
