/*
 * Wraps a LinearLoadRenderHelper bound to the render context: Render asks it to update the drawn
 * linear loads, and Refresh clears its rendered entities.
 */
using System;
using App.Diagrams;
using EditorSupport;
using PointComparison;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace CustomEntities
{
    internal sealed class LinearLoadRenderer : BaseRenderer, IDisposable, ILinearLoadsRenderer
    {
        private readonly LinearLoadRenderHelper linearLoadRenderHelper;

        public LinearLoadRenderer(IWallProjectContext projectContext, EditorContext2 editorContext,
            RenderContext2 renderingContext) : base(projectContext, editorContext, renderingContext)
        {
            linearLoadRenderHelper = new LinearLoadRenderHelper(renderingContext);
        }

        public void Render()
        {
            this.linearLoadRenderHelper.UpdateRendering();
        }

        /// <summary>
        /// Refresh only removes the drawn loads; a later Render call is needed to draw them again.
        /// </summary>
        public void Refresh()
        {
            this.linearLoadRenderHelper.ClearRenderEntities();
        }

        public void Dispose()
        {
            this.linearLoadRenderHelper?.Dispose();
        }
    }
}
