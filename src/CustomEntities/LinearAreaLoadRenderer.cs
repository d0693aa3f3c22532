/*
 * Forwards load rendering calls to helpers. LinearAreaLoadRenderer wraps a
 * LinearAreaLoadRenderHelper built on the render context: Render becomes a rendering update and
 * Unrender clears the helper's entities. ViewportsLoadsRenderer repeats Render or Refresh on the
 * linear loads renderer of each editor viewport.
 */
using System;
using App.Diagrams;
using EditorSupport;
using PointComparison;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace CustomEntities
{
    internal sealed class LinearAreaLoadRenderer : BaseRenderer, IDisposable, ILinearAreaLoadsRenderer
    {
        private readonly LinearAreaLoadRenderHelper linearAreaLoadRenderHelper;

        public LinearAreaLoadRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            RenderContext2 renderingContext) : base(projectContext, editorContext, renderingContext)
        {
            linearAreaLoadRenderHelper = new LinearAreaLoadRenderHelper(renderingContext);
        }

        public void Render()
        {
            this.linearAreaLoadRenderHelper.UpdateRendering();
        }

        public void Unrender()
        {
            this.linearAreaLoadRenderHelper.ClearRenderEntities();
        }

        public void Dispose()
        {
            this.linearAreaLoadRenderHelper?.Dispose();
        }
    }
    internal sealed class ViewportsLoadsRenderer : IDisposable, ILinearLoadsRenderer
    {
        private readonly ViewportsManager viewports;

        public ViewportsLoadsRenderer(ViewportsManager viewports)
        {
            // A null manager is rejected here, so Render and Refresh can enumerate the viewports
            // without a check.
            this.viewports = viewports ?? throw new ArgumentNullException(nameof(viewports));
        }

        public void Render()
        {
            // Each viewport's own linear loads renderer is called in turn, in the order
            // EditorViewports yields them.
            foreach (var viewport in viewports.EditorViewports)
            {
                viewport.Renderer.LinearLoadsRenderer.Render();
            }
        }

        public void Refresh()
        {
            foreach (var viewport in viewports.EditorViewports)
            {
                viewport.Renderer.LinearLoadsRenderer.Refresh();
            }
        }

        public void Dispose()
        {
        }
    }
}
