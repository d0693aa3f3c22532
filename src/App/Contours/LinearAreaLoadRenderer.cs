/*
 * Draws linear area load labels through a helper built from the render context passed to
 * SetEditorContext. RenderOverlay needs that call to have been made with a non-null context first.
 */
using App.Diagrams;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Labels;
using MeldaZa.Products.Wall.Viewports.Rendering;

namespace App.Contours
{
    internal sealed class LinearAreaLoadRenderer : BaseCoreRenderer
    {
        private LinearAreaLoadLabelsRenderHelper _labelsRenderHelper;
        public override void SetEditorContext(EditorContext2 renderContext)
        {
            _labelsRenderHelper = renderContext != null ? new LinearAreaLoadLabelsRenderHelper(renderContext.RenderContext) : null;
            base.SetEditorContext(renderContext);
        }

        public override void RenderOverlay()
        {
            _labelsRenderHelper.Render();
        }
    }
}
