using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.Rendering;
using System;
using App.Diagrams;
using App.Rendering;
using EditorSupport;
using PointComparison;

namespace CustomEntities
{
    /// <inheritdoc />
    /// <summary>
    ///     Area load renderer class.
    /// </summary>
    internal sealed class UniformAreaLoadRenderer : BaseRenderer, IDisposable,
        IUniformAreaLoadsRenderer
    {
        /// <summary>
        ///     The values renderer.
        /// </summary>
        private readonly UniformAreaLoadRenderHelper _uniformAreaLoadRenderHelper;

        /// <inheritdoc />
        /// <summary>
        ///     Initializes a new instance of the <see cref="UniformAreaLoadRenderer" /> class.
        /// </summary>
        /// <param name="projectContext"><see cref="IWallProjectContext" /> containing information about the model being viewed/edited.</param>
        /// <param name="editorContext"><see cref="EditorContext2" /> containing information about the model editor user interface.</param>
        /// <param name="editorMessage">The editor message.</param>
        /// <param name="geometryHolder">The geometry holder.</param>
        /// <param name="renderContext"><see cref="RenderContext2" /> containing information about the model renderer.</param>
        public UniformAreaLoadRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            EditorMessage editorMessage, IGeometryHolder geometryHolder,
            RenderContext2 renderContext) : base(projectContext,
            editorContext,
            renderContext)
        {
            // Only the render context reaches the helper. The editor message and geometry holder
            // are accepted but not kept by this class.
            _uniformAreaLoadRenderHelper = new UniformAreaLoadRenderHelper(renderContext);
        }

        /// <inheritdoc />
        public void Render()
        {
            // Asks the helper to rebuild the uniform area load entities for this viewport.
            _uniformAreaLoadRenderHelper.UpdateRendering();
        }

        /// <inheritdoc />
        public void Unrender()
        {
            // Clears only the area load entities that this renderer's helper created.
            _uniformAreaLoadRenderHelper.ClearRenderEntities();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Releases the helper. The null check lets Dispose run even after a failed
            // construction.
            _uniformAreaLoadRenderHelper?.Dispose();
        }
    }
}
