/*
 * Draws point load labels through a helper rebuilt on each SetEditorContext call. RenderOverlay
 * needs a non-null context to have been set first.
 */
using App.Diagrams;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Labels;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace App.Contours
{
    internal sealed class PointLoadRenderer : BaseCoreRenderer
    {
        private PointLoadLabelsRenderHelper _labelsRenderHelper;
        public override void SetEditorContext(EditorContext2 renderContext)
        {
            base.SetEditorContext(renderContext);
            _labelsRenderHelper = renderContext != null ? new PointLoadLabelsRenderHelper(renderContext.RenderContext) : null;
        }

        public override void RenderOverlay()
        {
            _labelsRenderHelper.Render();
        }
    }
}
